namespace Example
{
    using Telerik.Cms.Web.UI.SpamProtection.Design;
    using Telerik.Framework.Web;

    /// <summary>
    /// The example host's designer of SpamProtector, mapped in web.config (frameworkConfig/controlDesigners) so that it
    /// wins over the designer named by SpamProtector's attribute. It edits with the example's own template.
    /// </summary>
    public class ExampleSpamProtectorDesigner : SpamProtectorControlDesigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExampleSpamProtectorDesigner"/> class.
        /// </summary>
        public ExampleSpamProtectorDesigner()
        {
            // A template from ControlUtils builds its controls as soon as it is instantiated, before the designer looks
            // them up (under Mono, a Page.LoadTemplate template builds them only once it joins the page).
            this.ItemTemplate = ControlUtils.GetTemplate("~/Templates/SpamProtectorDesigner.ascx", null, typeof(ExampleSpamProtectorDesigner));
        }
    }
}
