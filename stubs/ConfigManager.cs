// Stand-in for the CMS configuration manager (namespace Telerik.Cms): reads a section of the site's web.config.
// The section of type T is named after the type with a lower-case first letter (ControlsConfig: "controlsConfig").
namespace Telerik.Cms
{
    using System;
    using System.Web.Configuration;

    /// <summary>
    /// Reads the configuration sections of the site.
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// Returns the section of type T; an absent or unreadable section gives an empty one.
        /// </summary>
        /// <typeparam name="T">The section type.</typeparam>
        public static T GetSection<T>()
            where T : class, new()
        {
            string name = char.ToLowerInvariant(typeof(T).Name[0]) + typeof(T).Name.Substring(1);
            T section = null;
            try
            {
                section = WebConfigurationManager.GetSection(name) as T;
            }
            catch (Exception ex)
            {
                Telerik.Utilities.Log.Exception(ex);
            }
            return section ?? new T();
        }
    }
}
