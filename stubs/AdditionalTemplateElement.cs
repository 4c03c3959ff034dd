// Stand-in for the CMS additional template element of the "controlsConfig" section.
namespace Telerik.Cms
{
    /// <summary>
    /// An additional template of a view.
    /// </summary>
    public class AdditionalTemplateElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalTemplateElement"/> class.
        /// </summary>
        /// <param name="layoutTemplatePath">The template path.</param>
        public AdditionalTemplateElement(string layoutTemplatePath)
        {
            this.LayoutTemplatePath = layoutTemplatePath;
        }

        /// <summary>
        /// Gets the template path.
        /// </summary>
        public string LayoutTemplatePath { get; private set; }
    }
}
