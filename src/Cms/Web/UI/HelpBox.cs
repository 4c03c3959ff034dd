/*
 * Renders a link and a hidden div in place of a wrapper tag; clicking the link calls a toggle
 * script that flips the div's display between none and block. OnPreRender registers common.js and
 * the toggle function once per page. RenderContents writes the link with Text and then the div
 * with the nested child controls.
 */
namespace Telerik.Cms.Web.UI
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [ParseChildren(false), PersistChildren(true), ToolboxData("<{0}:HelpBox runat=server></{0}:HelpBox>"), DefaultProperty("Text")]
    public class HelpBox: WebControl
    {
        public static string DefaultContent
        {
            get
            {
                return "<h5>To do:</h5> <p>Place help text here.</p>";
            }
        }
        /// <summary>
        /// The toggle shows the element whenever its display is anything but block; the div starts
        /// with inline display none, so the first click shows it.
        /// </summary>
        private string script = "\r\nfunction toglehelpbox(helpBoxId) \r\n{\r\n\thelpbox = document.getElementById(helpBoxId);\r\n\thelpbox.style.display = (helpbox.style.display == \"block\" ) ? \"none\" : \"block\";\r\n}";

        [Bindable(true), DefaultValue(""), Localizable(true), Category("Appearance")]
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                // With nothing stored, the link shows "(?)".
                return ((s == null) ? "(?)" : s);
            }

            set
            {
                ViewState["Text"] = value;
            }
        }

        [Category("Appearance"), Bindable(true), DefaultValue(""), Localizable(true)]
        public virtual string AlternateText
        {
            get
            {
                string s = (string)ViewState["AlternateText"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["AlternateText"] = value;
            }
        }

        /// <summary>
        /// Left empty so the span that WebControl would wrap around the output is not written; only
        /// the link and div appear.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }
        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            Page.ClientScript.RegisterClientScriptResource(GetType(), "Telerik.Cms.Web.UI.Resources.common.js");
            // Keyed "HelpButton" on the type, so many help boxes on one page add the function
            // once.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "HelpButton", script, true);
        }


        protected override void RenderContents(HtmlTextWriter output)
        {
            string eventCall = "toglehelpbox('" + ClientID + "_cnt')";

            output.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            output.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:" + eventCall);
            output.AddAttribute(HtmlTextWriterAttribute.Title, this.AlternateText);

            if (!String.IsNullOrEmpty(this.CssClass))
            {
                output.AddAttribute(HtmlTextWriterAttribute.Class, this.CssClass);
            }
            // Tabindex -1 keeps the link out of the keyboard tab order.
            output.AddAttribute(HtmlTextWriterAttribute.Tabindex, "-1");
            output.RenderBeginTag(HtmlTextWriterTag.A);
            output.Write(this.Text);
            output.RenderEndTag();

            output.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            if (!String.IsNullOrEmpty(this.CssClass))
            {
                output.AddAttribute(HtmlTextWriterAttribute.Class, this.CssClass);
            }
            output.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + "_cnt");
            // Clicking the open content clears a global needToConfirm and then hides the div again
            // through the same toggle call.
            output.AddAttribute(HtmlTextWriterAttribute.Onclick, "javascript:needToConfirm = false; " + eventCall);

            output.RenderBeginTag(HtmlTextWriterTag.Div);
            foreach (Control c in Controls)
            {
                c.RenderControl(output);
            }
            output.RenderEndTag();
        }

    }

   
}
