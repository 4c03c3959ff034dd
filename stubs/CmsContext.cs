// Stand-in for the CMS host's request context (Telerik.CmsContext). The CMS that normally loads this
// library is not here: this replacement builds a CmsHttpRequest from the current ASP.NET request.
namespace Telerik
{
    using System;
    using System.Web;
    using Telerik.Cms.Web;

    /// <summary>
    /// The context of the current CMS request.
    /// </summary>
    public static class CmsContext
    {
        private static readonly object RequestKey = new object();

        /// <summary>
        /// Gets the current CMS request, kept for the whole request; null outside a request.
        /// </summary>
        public static CmsHttpRequest CurrentRequest
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context == null)
                {
                    return null;
                }
                CmsHttpRequest request = (CmsHttpRequest)context.Items[CmsContext.RequestKey];
                if (request == null)
                {
                    request = new CmsHttpRequest(context.Request);
                    context.Items[CmsContext.RequestKey] = request;
                }
                return request;
            }
        }

        /// <summary>
        /// Gets the URL of the current request, or null outside a request.
        /// </summary>
        public static Uri CurrentUrl
        {
            get
            {
                HttpContext context = HttpContext.Current;
                return context == null ? null : context.Request.Url;
            }
        }
    }
}
