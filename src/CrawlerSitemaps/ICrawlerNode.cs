namespace Telerik.CrawlerSitemaps
{
    /// <summary>
    /// A crawler node: one entry (URL) of a sitemap.
    /// </summary>
    public interface ICrawlerNode
    {
    }
}
