namespace Example
{
    using Telerik.Cms.Web.UI.SpamProtection.Design;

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
            this.ItemTemplatePath = "~/Templates/SpamProtectorDesigner.ascx";
        }
    }
}
