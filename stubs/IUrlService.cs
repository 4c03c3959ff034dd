// Stand-in for the CMS host's URL service contract (Telerik.Web.IUrlService).
namespace Telerik.Web
{
    /// <summary>
    /// Rewrites URLs for a host service, such as the current language.
    /// </summary>
    public interface IUrlService
    {
        /// <summary>
        /// Rewrites a page URL for the current language.
        /// </summary>
        /// <param name="url">The URL.</param>
        string ResolveLanguageUrl(string url);
    }
}
