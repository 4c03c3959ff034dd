using System;
using System.Drawing.Design;
using System.Web.UI;

namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// Interface abstracting a <see cref="System.Drawing.Design.UITypeEditor"/> that can be hosted within a web UI.
	/// </summary>
	public interface IWebUITypeEditor
	{
		/// <summary>
		/// Returns the editing style of the <see cref="IWebUITypeEditor"/>.
		/// Also see <see cref="System.Drawing.Design.UITypeEditorEditStyle"/>.
		/// </summary>
		/// <returns>A <see cref="UITypeEditorEditStyle"/> value that indicates the
		/// style of editing.</returns>
		UITypeEditorEditStyle GetEditStyle();
		/// <summary>
		/// Edits the specified value using the editor style indicated by GetEditStyle.
		/// Also see <see cref="System.Drawing.Design.UITypeEditor"/>.
		/// </summary>
		/// <param name="value">The current value.</param>
		void EditValue(object value);

		/// <summary>
		/// Gets or sets the value of the editor.
		/// </summary>
		object Value { get; set; }

		/// <summary>
		/// Gets the title that is used to identify the <see cref="IWebUITypeEditor"/>
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Gets or sets the container of the current <see cref="IWebUITypeEditor"/>. Shouldn't be null.
		/// </summary>
		object TypeContainer { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="System.Web.UI.Control"/> control that host the <see cref="IWebUITypeEditor"/>.
		/// </summary>
		Control HostControl { get; set; }

		/// <summary>
		/// Gets or sets whether the editor applies a new value as soon as <see cref="ValueChanged"/> is raised;
		/// the host then hides its submit and cancel commands.
		/// </summary>
		bool AutoSelect { get; set; }

		/// <summary>
		/// Handles the <see cref="ValueChanged"/> event.
		/// </summary>
		event EventHandler<ValueChangedEventArgs> ValueChanged;
	}
}
