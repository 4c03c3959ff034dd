/*
 * Serves the trap link. A request that carries a non-empty guid query value marks that guid in the
 * application-wide cache for five minutes, and every request ends with status 200.
 */
namespace Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery.Strategies
{
    using System;
    using System.Web;
    using Telerik.Cms.Web.UI.SpamProtection.Captcha;
    
    public class BotTrapLinkHandler : IHttpHandler
    {
        #region IHttpHandler Members

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            HttpApplication app = context.ApplicationInstance;

            string guid = app.Request.QueryString["guid"];
            if (!String.IsNullOrEmpty(guid))
            {
                // Cache.Add keeps any existing entry under the same key instead of replacing it,
                // so a repeat hit does not extend the five minutes.
                HttpRuntime.Cache.Add(guid, "BotGuid", null, DateTime.Now.AddMinutes(5), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
            }

            app.Response.StatusCode = 200;
            context.ApplicationInstance.CompleteRequest();
        }

        #endregion
    }
}
