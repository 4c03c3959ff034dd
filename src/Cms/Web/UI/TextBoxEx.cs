/*
 * A text box that raises a Validate event whenever it loads posted data.
 */
namespace Telerik.Cms.Web.UI
{
	using System;
	using System.Collections.Specialized;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// extending the control with additional properties and methods
	/// </summary>
	public class TextBoxEx : TextBox
	{
		protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			bool changed = base.LoadPostData(postDataKey, postCollection);
			// Raised after the base call so handlers see the posted text, and raised even when the
			// text is unchanged.
			OnValidate(EventArgs.Empty);
			return changed;
		}

		public event EventHandler<EventArgs> Validate;

		protected void OnValidate(EventArgs e)
		{
			if (Validate != null)
				Validate(this, e);
		}
	}
}
