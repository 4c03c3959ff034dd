// Stand-in for the CMS host's request wrapper (Telerik.Cms.Web.CmsHttpRequest): a writable copy of the
// current request's query, rendered back as path plus query.
namespace Telerik.Cms.Web
{
    using System.Collections.Specialized;
    using System.Text;
    using System.Web;

    /// <summary>
    /// A CMS request with a writable query string.
    /// </summary>
    public class CmsHttpRequest
    {
        private string path;
        private NameValueCollection query;

        /// <summary>
        /// Initializes a new instance of the <see cref="CmsHttpRequest"/> class from an ASP.NET request.
        /// </summary>
        /// <param name="request">The current request.</param>
        public CmsHttpRequest(HttpRequest request)
        {
            this.path = request.Path;
            this.query = new NameValueCollection(request.QueryString);
        }

        /// <summary>
        /// Gets the writable query string values.
        /// </summary>
        public NameValueCollection QueryStirng
        {
            get { return this.query; }
        }

        /// <summary>
        /// Returns the path of the request followed by its query.
        /// </summary>
        public override string ToString()
        {
            StringBuilder url = new StringBuilder(this.path);
            char separator = '?';
            foreach (string key in this.query.AllKeys)
            {
                url.Append(separator);
                separator = '&';
                if (key != null)
                {
                    url.Append(HttpUtility.UrlEncode(key)).Append('=');
                }
                url.Append(HttpUtility.UrlEncode(this.query[key]));
            }
            return url.ToString();
        }
    }
}
