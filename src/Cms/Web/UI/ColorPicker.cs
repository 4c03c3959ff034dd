namespace Telerik.Cms.Web.UI
{
    using System.Drawing;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A row of colour swatches. Clicking one writes its colour as "#RRGGBB", the form both
    /// <see cref="ColorConverter"/> and <see cref="WebColorConverter"/> read, into the text box
    /// given to <see cref="AttachTextBox"/>.
    /// </summary>
    public class ColorPicker : WebControl
    {
        /// <summary>
        /// The colours offered.
        /// </summary>
        private static readonly Color[] Swatches = new Color[]
        {
            Color.Black, Color.White, Color.Gray, Color.Red, Color.Orange,
            Color.Yellow, Color.Green, Color.Blue, Color.Purple
        };

        private TextBox textBox;

        /// <summary>
        /// Creates a new colour picker, rendered as a span.
        /// </summary>
        public ColorPicker()
            : base(HtmlTextWriterTag.Span)
        {
        }

        /// <summary>
        /// Sets the text box that receives the picked colour. Its client ID is read at render
        /// time, so it may get its ID after this call.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        public void AttachTextBox(TextBox textBox)
        {
            this.textBox = textBox;
        }

        /// <summary>
        /// Adds the "colorPicker" class when no CssClass is set.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(this.CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "colorPicker");
            }

            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// Writes one link per swatch. Without an attached text box the swatches do nothing.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (Color color in ColorPicker.Swatches)
            {
                string value = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);

                writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                writer.AddAttribute(HtmlTextWriterAttribute.Title, color.Name);
                writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, value);
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline-block");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "12px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "12px");
                writer.AddStyleAttribute("border", "1px solid #999");
                if (this.textBox != null)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format(
                        "document.getElementById('{0}').value='{1}';return false;", this.textBox.ClientID, value));
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "return false;");
                }

                writer.RenderBeginTag(HtmlTextWriterTag.A);
                writer.RenderEndTag();
            }
        }
    }
}
