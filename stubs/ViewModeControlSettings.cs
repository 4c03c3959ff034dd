// Stand-in for the CMS view settings element of the "controlsConfig" section.
namespace Telerik.Cms
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// The templates of one control type in the view map.
    /// </summary>
    public class ViewModeControlSettings
    {
        private Dictionary<string, AdditionalTemplateElement> additionalTemplates = new Dictionary<string, AdditionalTemplateElement>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModeControlSettings"/> class from its XML.
        /// </summary>
        /// <param name="element">The <c>add</c> element of the view map.</param>
        public ViewModeControlSettings(XmlNode element)
        {
            XmlAttribute path = element.Attributes["layoutTemplatePath"];
            this.LayoutTemplatePath = path == null ? string.Empty : path.Value;
            foreach (XmlNode template in element.SelectNodes("additionalTemplates/add"))
            {
                this.additionalTemplates[template.Attributes["key"].Value] = new AdditionalTemplateElement(template.Attributes["layoutTemplatePath"].Value);
            }
        }

        /// <summary>
        /// Gets the default layout template path of the view.
        /// </summary>
        public string LayoutTemplatePath { get; private set; }

        /// <summary>
        /// Gets the additional templates keyed by template key.
        /// </summary>
        public IDictionary<string, AdditionalTemplateElement> AdditionalTemplates
        {
            get { return this.additionalTemplates; }
        }
    }
}
