// Stand-in for the CMS controls configuration section ("controlsConfig" in web.config): the view map that
// gives each control type its layout templates.
namespace Telerik.Cms
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Xml;
    using Telerik.Utilities;

    /// <summary>
    /// The controls configuration section. Markup:
    /// <c>&lt;viewMap&gt;&lt;add type="T, Asm" layoutTemplatePath="~/x.ascx"&gt;&lt;additionalTemplates&gt;&lt;add key="k" layoutTemplatePath="~/y.ascx"/&gt;...</c>
    /// </summary>
    public class ControlsConfig : IConfigurationSectionHandler
    {
        private Dictionary<Type, ViewModeControlSettings> viewMap = new Dictionary<Type, ViewModeControlSettings>();

        /// <summary>
        /// Gets the view settings keyed by control type.
        /// </summary>
        public IDictionary<Type, ViewModeControlSettings> ViewMap
        {
            get { return this.viewMap; }
        }

        /// <summary>
        /// Reads the section from its XML.
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            ControlsConfig config = new ControlsConfig();
            foreach (XmlNode view in section.SelectNodes("viewMap/add"))
            {
                Type type = TypeResolutionService.ResolveType(view.Attributes["type"].Value, true, false);
                config.viewMap[type] = new ViewModeControlSettings(view);
            }
            return config;
        }
    }
}
