using System;
using System.ComponentModel;

namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// Indicates that this control hosts one or more <see cref="IWebUITypeEditor"/>.
	/// </summary>
	public interface IWebUITypeEditorHost
	{
		/// <summary>
		/// Raised when the save process is canceled.
		/// </summary>
		event EventHandler<EventArgs> Canceled;
		/// <summary>
		/// Raised when the current <see cref="IWebUITypeEditor"/> is saving.
		/// Fired before <see cref="IWebUITypeEditor.ValueChanged"/>.
		/// </summary>
		event EventHandler<CancelEventArgs> Saving;
	}
}
