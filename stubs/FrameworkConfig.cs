// Stand-in for the CMS framework configuration section ("frameworkConfig" in web.config): the property editors
// (selectors) and the control designers the host maps.
namespace Telerik.Framework.Configuration
{
    using System.Collections.Generic;
    using System.Configuration;
    using System.Xml;

    /// <summary>
    /// The framework configuration section. Markup:
    /// <c>&lt;propertySelectors&gt;&lt;add key="EditorType" value="WebEditorType"/&gt;&lt;/propertySelectors&gt;
    /// &lt;controlDesigners&gt;&lt;add key="ControlType" value="DesignerType, Asm"/&gt;&lt;/controlDesigners&gt;</c>
    /// </summary>
    public class FrameworkConfig : IConfigurationSectionHandler
    {
        private PropertySelectorCollection propertySelectors = new PropertySelectorCollection();
        private Dictionary<string, ConfigValueElement> controlDesigners = new Dictionary<string, ConfigValueElement>();

        /// <summary>
        /// Gets the web editors keyed by the editor type name of the EditorAttribute.
        /// </summary>
        public PropertySelectorCollection PropertySelectors
        {
            get { return this.propertySelectors; }
        }

        /// <summary>
        /// Gets the designer type names keyed by the full name of the control type.
        /// </summary>
        public Dictionary<string, ConfigValueElement> ControlDesigners
        {
            get { return this.controlDesigners; }
        }

        /// <summary>
        /// Reads the section from its XML.
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            FrameworkConfig config = new FrameworkConfig();
            foreach (XmlNode add in section.SelectNodes("propertySelectors/add"))
            {
                config.propertySelectors[add.Attributes["key"].Value] = new ConfigValueElement(add.Attributes["value"].Value);
            }
            foreach (XmlNode add in section.SelectNodes("controlDesigners/add"))
            {
                config.controlDesigners[add.Attributes["key"].Value] = new ConfigValueElement(add.Attributes["value"].Value);
            }
            return config;
        }
    }
}
