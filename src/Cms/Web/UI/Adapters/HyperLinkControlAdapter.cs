namespace Telerik.Cms.Web.UI.Adapters
{
    using System.Web.UI;
    using System.Web.UI.Adapters;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Renders a HyperLink that has an ImageUrl as its anchor tag wrapped around an Image. Any
    /// other control, or a link without an image, renders as usual.
    /// </summary>
    [System.Obsolete("Do not use this adapter.")]
    public class HyperLinkControlAdapter : ControlAdapter
    {
        protected override void Render(HtmlTextWriter writer)
        {
            HyperLink control = this.Control as HyperLink;
            if (control == null) {
                base.Render(writer);
            }
            else {
                string imageUrl = control.ImageUrl;
                if (imageUrl.Length > 0) {
                    control.RenderBeginTag(writer);
                    Image image = new Image();
                    image.ImageUrl = imageUrl;
                    // An empty value leaves the image's own default in place. Text becomes the alternate text.
                    string toolTip = control.ToolTip;
                    if (toolTip.Length != 0) {
                        image.ToolTip = toolTip;
                    }
                    string text = control.Text;
                    if (text.Length != 0) {
                        image.AlternateText = text;
                    }
                    image.RenderControl(writer);
                    control.RenderEndTag(writer);
                }
                else {
                    // Mono's WebControl.Render hands a control that has an adapter back to the
                    // adapter, so base.Render would recurse without end: render the link here.
                    control.RenderBeginTag(writer);
                    if (control.HasControls()) {
                        this.RenderChildren(writer);
                    }
                    else {
                        writer.Write(control.Text);
                    }
                    control.RenderEndTag(writer);
                }
            }
        }
    }
}
