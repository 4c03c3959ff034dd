// Stand-in for the CMS framework configuration helper (Telerik.Framework.Configuration.ConfigHelper): gives the
// "frameworkConfig" section of the site's web.config.
namespace Telerik.Framework.Configuration
{
    using Telerik.Cms;

    /// <summary>
    /// Gives the framework configuration.
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>
        /// Gets the framework configuration section; empty when web.config has none.
        /// </summary>
        public static FrameworkConfig Handler
        {
            get { return ConfigManager.GetSection<FrameworkConfig>(); }
        }
    }
}
