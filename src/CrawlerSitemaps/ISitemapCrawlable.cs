namespace Telerik.CrawlerSitemaps
{
	using System.Collections.Generic;

	/// <summary>
	/// Distinguishes the content entities that are created with the purpose to be sitemap enabled.
	/// </summary>
	public interface ISitemapCrawlable
	{
		/// <summary>
		/// The full URL of the crawed item for a detail view. Published sitemaps (or RSS channels) are long lived artifacts
		/// in the Internet, so the URL must be server level, hence the propewrty.
		/// </summary>
		string SingleItemUrl
		{
			// Must hold a server level URL, because published sitemaps outlive the request that
			// produced them.
			get;
			// Settable, so callers may replace the detail view URL before crawler nodes are built.
			set;
		}

		/// <summary>
		/// Gets list of all crawler nodes (a.k.a. Sitemap entry, Sitemap URL)
		/// </summary>
		/// <returns></returns>
		IList<ICrawlerNode> GetCrawlerNodes();
	}
}
