/*
 * Renders a div that is hidden and absolutely positioned by default. Inside it are a title div
 * holding Text and a body div holding the nested markup as child controls. OnInit links the dialog
 * and common scripts, and attribute rendering sets visibility from Closed. RenderContents writes
 * the two inner divs, then registers a startup call that hands the dialog's ClientID to the
 * client-side DialogManager.
 */
namespace Telerik.Cms.Web.UI
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls; 

    /// <summary>
    /// ParseChildren(false) with PersistChildren(true) makes markup between the tags into child
    /// controls, which RenderContents writes into the body div.
    /// </summary>
    [DefaultProperty("Text"), ParseChildren(false), PersistChildren(true), ToolboxData("<{0}:Dialog runat=server></{0}:Dialog>")]
    public class Dialog: WebControl
    {
        [Bindable(true), Category("Appearance"), DefaultValue(""), Localizable(true)]
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["Text"] = value;
            }
        }
        
        [DefaultValue("DialogTitle"), Category("Appearance")]
        public virtual string TitleCssClass
        {
            get
            {
                string titleCssClass = (string)ViewState["TitleCssClass"];
                // Null falls back to "DialogTitle", but an empty string set explicitly is returned
                // as empty.
                return ((titleCssClass == null) ? "DialogTitle" : titleCssClass);
                
            }

            set
            {
                ViewState["TitleCssClass"] = value;
            }
        }


        [Bindable(true), Category("Appearance"), DefaultValue("True"), Localizable(false)]
        public bool Closed
        {
            get
            {
                object closed = ViewState["Closed"];
                // Nothing stored means closed, so a new dialog renders with display none until
                // Closed is set to false.
                return ((closed == null) ? true : (bool)closed);
            }

            set
            {
                ViewState["Closed"] = value;
            }
        }

        public override string CssClass
        {
            get
            {
                // A null or empty base value gives "Dialog": setting "Wide" returns "Wide", and
                // setting "" returns "Dialog" again.
                return (String.IsNullOrEmpty(base.CssClass) ? "Dialog" : base.CssClass);
            }
            set
            {
                base.CssClass = value;
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (this.Page != null)
            {
                Page.ClientScript.RegisterClientScriptResource(typeof(Dialog), "Telerik.Cms.Web.UI.Resources.Dialog.js");
                // This is keyed on HelpBox's type, the same type HelpBox registers this resource
                // under when it is not subclassed, so a page holding both controls links common.js
                // once.
                Page.ClientScript.RegisterClientScriptResource(typeof(HelpBox), "Telerik.Cms.Web.UI.Resources.common.js");
            }
        }
        
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Base attributes are not added here; only id, class, display, position and any set
            // width or height reach the outer div.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, Closed ? "none": "block");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");

            // A Width of 300px renders style width:300px; an unset size adds no style and leaves
            // sizing to CSS.
            if (this.Width != Unit.Empty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, this.Width.ToString());
            }
            if (this.Height != Unit.Empty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, this.Height.ToString());
            }
        }

        protected override void RenderContents(HtmlTextWriter output)
        {
            output.AddAttribute(HtmlTextWriterAttribute.Class, this.TitleCssClass);
            output.RenderBeginTag("div"); // open div for Title
            // Text is written as-is, so it may carry markup.
            output.Write(Text);
            output.RenderEndTag();  // close div for Title

            output.RenderBeginTag("div");
            foreach (Control c in Controls)
            {
                c.RenderControl(output);
            }
            output.RenderEndTag();

            // Registered while rendering, so it reaches the page only if the dialog renders inside
            // the server form, before the form writes its startup scripts. The key is the
            // ClientID, so each dialog adds its own call, even beside one with the same ID.
            Page.ClientScript.RegisterStartupScript(typeof(Dialog), ClientID, GetScript(), true);
        }

        private string GetScript()
        {
            // For ClientID "ctl00_dlg" this yields DialogManager.GetInstance().AddDialog(new
            // DialogWindow('ctl00_dlg')); wrapped in line breaks.
            return "\r\nDialogManager.GetInstance().AddDialog(new DialogWindow('" + this.ClientID + "'));\r\n";    
        }
    }
}
