<%@ Application Language="C#" %>
<script runat="server">
    /// <summary>
    /// Mono's default capabilities provider copies only the capability values of the browser
    /// definitions and drops their control adapters, so App_Browsers/*.browser mappings would
    /// never apply. This provider returns the definitions' result itself.
    /// </summary>
    private class BrowserFileCapabilitiesProvider : System.Web.Configuration.HttpCapabilitiesProvider
    {
        public override HttpBrowserCapabilities GetBrowserCapabilities(HttpRequest request)
        {
            return (HttpBrowserCapabilities)System.Web.Configuration.HttpCapabilitiesBase.GetConfigCapabilities(null, request);
        }
    }

    protected void Application_Start(object sender, EventArgs e)
    {
        System.Web.Configuration.HttpCapabilitiesBase.BrowserCapabilitiesProvider = new BrowserFileCapabilitiesProvider();
    }
</script>
