// Stand-in for the CMS host's page contract (Telerik.Cms.Web.ICmsEntryPoint); the host's page implements it.
namespace Telerik.Cms.Web
{
    /// <summary>
    /// The page through which the CMS serves a request.
    /// </summary>
    public interface ICmsEntryPoint
    {
        /// <summary>
        /// Gets a value indicating whether controls may render fresh inside the output-cached page.
        /// </summary>
        bool AllowCacheSubstitution { get; }
    }
}
