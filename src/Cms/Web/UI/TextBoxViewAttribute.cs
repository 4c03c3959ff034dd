/*
 * An attribute that records a TextBoxMode, SingleLine when built without an argument, and exposes
 * it through its read-only TextBoxMode property.
 */
namespace Telerik.Cms.Web.UI
{
	using System;
	using System.Web.UI.Design;
	using System.Web.UI.WebControls;

	public class TextBoxViewAttribute : Attribute
	{
		private TextBoxMode txtBoxMode;
		public TextBoxViewAttribute()
		{
			this.txtBoxMode = TextBoxMode.SingleLine;
		}

		public TextBoxViewAttribute(TextBoxMode txtBoxMode)
		{
			this.txtBoxMode = txtBoxMode;
		}

		public TextBoxMode TextBoxMode
		{
			get { return this.txtBoxMode; }
		}

	}
}
