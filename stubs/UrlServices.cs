// Stand-in for the CMS host's URL service registry (Telerik.Web.UrlServices). The example host has no
// language service, so none is returned.
namespace Telerik.Web
{
    /// <summary>
    /// Gives the URL services of the host.
    /// </summary>
    public static class UrlServices
    {
        /// <summary>
        /// Returns the language URL service, or null when the host has none.
        /// </summary>
        public static IUrlService GetLanguageService()
        {
            return null;
        }
    }
}
