using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Telerik.Cms.Web.UI.Dialogs
{
	/// <summary>
	/// ButtonSelector used for <see cref="WebTypeEditorButton"/>.
	/// </summary>
	public interface IButtonSelector
	{
		/// <summary>
		/// comma separated list of control ids.
		/// </summary>
		string AssociatedControls
		{
			// Holds control ids as one comma separated string, not a collection, so each id must
			// be free of commas to be told apart.
			get;
			set;
		}

		/// <summary>
		/// The text of the <see cref="WebTypeEditorButton"/>.
		/// </summary>
		string ButtonText
		{
			get;
			set;
		}

		/// <summary>
		/// <see cref="WebTypeEditorButton"/> item template.
		/// </summary>
		ITemplate ItemTemplate
		{
			// Read-only here, so an item template can only be set through the implementing type or
			// by way of ItemTemplatePath.
			get;
		}

		/// <summary>
		/// <see cref="System.Web.UI.UserControl"/> path to use as a template
		/// </summary>
		string ItemTemplatePath
		{
			get;
			set;
		}

		/// <summary>
		/// URL of the window that will be opened when the <see cref="WebTypeEditorButton"/> is clicked.
		/// </summary>
		string WindowNavigateUrl
		{
			get;
			set;
		}
	}
}
