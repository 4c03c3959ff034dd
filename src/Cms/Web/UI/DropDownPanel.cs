namespace Telerik.Cms.Web.UI
{
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A collapsible panel: a caption showing <see cref="Text"/>, and below it a box with the
    /// child controls that a click on the caption shows or hides in the browser. The box starts
    /// hidden while <see cref="Collapsed"/> is true, which is the default.
    /// </summary>
    [ParseChildren(false), PersistChildren(true), DefaultProperty("Text")]
    public class DropDownPanel : WebControl
    {
        /// <summary>
        /// Creates a new panel, rendered as a div.
        /// </summary>
        public DropDownPanel()
            : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>
        /// Gets or sets the caption text. It is HTML encoded when rendered.
        /// </summary>
        [Bindable(true), DefaultValue(""), Localizable(true), Category("Appearance")]
        public string Text
        {
            get
            {
                string text = (string)this.ViewState["Text"];
                return text == null ? string.Empty : text;
            }
            set
            {
                this.ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the content starts hidden. Defaults to true.
        /// </summary>
        [DefaultValue(true), Category("Appearance")]
        public bool Collapsed
        {
            get
            {
                object value = this.ViewState["Collapsed"];
                return value == null ? true : (bool)value;
            }
            set
            {
                this.ViewState["Collapsed"] = value;
            }
        }

        /// <summary>
        /// Adds the "dropDownPanel" class unless a CssClass is set.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(this.CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "dropDownPanel");
            }

            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// Writes the caption link, then the content box with the child controls.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            string contentId = this.ClientID + "_content";

            writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "caption");
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format(
                "var c=document.getElementById('{0}');c.style.display=c.style.display=='none'?'':'none';return false;", contentId));
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.WriteEncodedText(this.Text);
            writer.RenderEndTag();

            writer.AddAttribute(HtmlTextWriterAttribute.Id, contentId);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "content");
            if (this.Collapsed)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            }

            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            base.RenderContents(writer);
            writer.RenderEndTag();
        }
    }
}
