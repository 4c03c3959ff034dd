using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// Displays a hyperlink that opens a div containing help messages
	/// </summary>
    [ParseChildren(false),
    PersistChildren(true),
    DefaultProperty("Text"),    
    ToolboxData("<{0}:LabelHelpBox runat=server Width=\"125px\" Height=\"50px\"></{0}:LabelHelpBox>")]
    public class LabelHelpBox : WebControl, ITextControl
    {
        /// <summary>
        /// Main label text for the field
        /// </summary>
        [Localizable(true),
        Bindable(true),
        Category("Appearance"),
        DefaultValue("")]
        public string Text
        {
            get
            {
                object s = this.ViewState["LabelText"];
                return ((s == null) ? String.Empty : (string)s);
            }
            set
            {
                this.ViewState["LabelText"] = value;
            }
        }

        /// <summary>
        /// Id of the form field (in not web control) this help box is describing
        /// </summary>
        [Localizable(true),
        Bindable(true),
        Category("Misc"),
        DefaultValue("")]
        public string TargetID
        {
            get
            {
                object s = this.ViewState["TargetID"];
                return ((s == null) ? String.Empty : (string)s);
            }
            set
            {
                this.ViewState["TargetID"] = value;
            }
        }

        /// <summary>
        /// Text for the link that opens the help box
        /// </summary>
        [Localizable(true),
        Bindable(true),
        Category("Appearance"),
        DefaultValue("")]
        public string HelpText
        {
            get
            {
                object s = this.ViewState["HelpText"];
                return ((s == null) ? "(?)" : (string)s);
            }
            set
            {
                this.ViewState["HelpText"] = value;
            }
        }

        /// <summary>
        /// Alt text for accesebility
        /// </summary>
        [Localizable(true),
        Bindable(true),
        Category("Appearance"),
        DefaultValue(""),]
        public virtual string AlternateText
        {
            get
            {
                object s = this.ViewState["AlternateText"];
                return ((s == null) ? String.Empty : (string)s);
            }
            set
            {
                this.ViewState["AlternateText"] = value;
            }
        }

        /// <summary>
        ///  CssClass for the help text box
        /// </summary>
        public virtual string HelpBoxCssClass
        {
            get
            {
                object s = this.ViewState["HelpBoxCssClass"];
                return ((s == null) ? String.Empty : (string)s);
            }
            set
            {
                this.ViewState["HelpBoxCssClass"] = value;
            }
        }

        /// <summary>
        /// Default content for the help box
        /// </summary>
        public static string DefaultContent
        {
            get
            {
                return "<h5>To do:</h5> <p>Place help text here.</p>";
            }
        }

        /// <summary>
        /// Scripts for toggling the help box
        /// </summary>
        private string script = @"
function toglehelpbox(helpBoxId, formFieldId) 
{
	helpbox = document.getElementById(helpBoxId);
	helpbox.style.display = (helpbox.style.display == ""block"" ) ? ""none"" : ""block"";
    if (formFieldId != ''){
        formField = document.getElementById(formFieldId);
        formField.style.visibility = (formField.style.visibility == ""hidden"") ? ""visible"" : ""hidden"";
    }
}";

        /// <summary>
        /// Start render, do nothing!!!
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
			// DO NOTHING
		}

        /// <summary>
        /// End render, do nothing!!!
        /// </summary>
        /// <param name="writer"></param>
		public override void RenderEndTag(HtmlTextWriter writer)
        {
			// DO NOTHING
		}

        /// <summary>
        /// Register scripts
        /// </summary>
        /// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
            Page.ClientScript.RegisterClientScriptResource(this.GetType(), "Telerik.Cms.Web.UI.Resources.common.js");
            // Registered once per control type under the "HelpButton" key, so many help boxes on
            // one page share a single copy of the toggle script.
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(),"HelpButton", script, true);
		}

        /// <summary>
        /// Render help box
        /// </summary>
        /// <param name="output"></param>
        protected override void RenderContents(HtmlTextWriter output)
        {
            // asign CSS class
            if (!string.IsNullOrEmpty(CssClass))
            {
                // Attributes added before RenderBeginTag attach to the next tag, so the CSS class
                // goes on the label element, not on a wrapper.
                output.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            }

            // Stays empty when TargetID is unset or the control is not found; the script then
            // skips toggling the form field. If TargetID is set but not found, "for" is written empty.
            string newId = string.Empty;
            // asign target id
            if (!String.IsNullOrEmpty(TargetID))
            {
                // find target control ID
                string[] tuple = TargetID.Split(new char[] { ':' }, 2);
                // Only the part before the first colon is looked up as a control ID, and
                // FindControl searches this control's naming container, so the target must sit in
                // the same naming container as this label.
                Control control = FindControl(tuple[0]);
                if (control != null)
                {
                    newId = control.ClientID;
                    // if target control belongs to User Control
                    // pass the insert id to the scripts too(for multiple controls)
                    // e.g. txtName:UC:0
                    if (tuple.Length > 1) newId += tuple[1];
                }
                // assign target
                output.AddAttribute(HtmlTextWriterAttribute.For, newId);
            }
            // this is tha main label
            output.RenderBeginTag(HtmlTextWriterTag.Label);
            output.Write(Text);
            // The help link is written inside the label, after the label text, so the label
            // element holds both.
            output.Write("&nbsp;");

            // create link for opening hepl text box
            string toggleScript = "toglehelpbox('" + this.ClientID + "_cnt', '" + newId + "'); return false;";
            output.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            output.AddAttribute(HtmlTextWriterAttribute.Href, "#");
            output.AddAttribute(HtmlTextWriterAttribute.Onclick, toggleScript);
            output.AddAttribute(HtmlTextWriterAttribute.Title, AlternateText);
            // Tabindex -1 keeps the help link out of the keyboard tab order between form fields.
            output.AddAttribute(HtmlTextWriterAttribute.Tabindex, "-1");
            output.RenderBeginTag(HtmlTextWriterTag.A);
            output.Write(HelpText);
            output.RenderEndTag();
            // End Label
            output.RenderEndTag();
            
            // create Help text box div
            output.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            output.AddAttribute(HtmlTextWriterAttribute.Class, HelpBoxCssClass);
            // This ID must match the "_cnt" suffix used in the onclick script above, or the toggle
            // will not find the box.
            output.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "_cnt");
            // Clicking the open box also closes it. It clears needToConfirm first so that, with
            // the unsaved-changes monitor, the click does not trigger a leave-page confirmation.
            output.AddAttribute(HtmlTextWriterAttribute.Onclick, "javascript:needToConfirm = false; " + toggleScript);
            output.RenderBeginTag(HtmlTextWriterTag.Div);

            // write content of help box div
            foreach (Control c in Controls)
            {
                // Child markup is kept because of PersistChildren and ParseChildren(false), and is
                // rendered as the body of the help box.
                c.RenderControl(output);
            }
            output.RenderEndTag();
        }
    }
}
