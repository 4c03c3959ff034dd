namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Text;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Hosting;
    using Xunit.Sdk;

    /// <summary>
    /// Serves pages and handlers in-process, in this AppDomain set up as the ASP.NET application of example/.
    /// </summary>
    public static class WebHost
    {
        private static readonly object Sync = new object();

        private static AppHost host;

        static WebHost()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "example")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            AppRoot = Path.Combine(dir, "example") + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Runs a test body inside the ASP.NET application domain of example/, where web.config, the virtual path
        /// provider and the .ascx compiler work as in the host. The body may capture the test class, not locals.
        /// </summary>
        public static void Test(Action body)
        {
            if (HostingEnvironment.IsHosted)
            {
                body();
                return;
            }
            Type closure = body.Target == null ? null : body.Target.GetType();
            if (closure != null && closure.IsDefined(typeof(CompilerGeneratedAttribute), false)
                && closure.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Length > 0)
            {
                throw new ArgumentException("A test body must not capture locals.");
            }
            lock (Sync)
            {
                if (host == null)
                {
                    string bin = Path.Combine(AppRoot, "bin");
                    Directory.CreateDirectory(bin);
                    foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                    {
                        File.Copy(file, Path.Combine(bin, Path.GetFileName(file)), true);
                    }
                    host = (AppHost)ApplicationHost.CreateApplicationHost(typeof(AppHost), "/", AppRoot);
                    host.Start();
                }
            }
            string error = host.Invoke(body.Method.DeclaringType.AssemblyQualifiedName, body.Method.MetadataToken);
            if (error != null)
            {
                throw new XunitException(error);
            }
        }

        /// <summary>
        /// Gets the physical root of the application (the example folder).
        /// </summary>
        public static string AppRoot { get; private set; }

        /// <summary>
        /// Serves a GET request with the handler or page.
        /// </summary>
        public static Response Get(IHttpHandler handler, string pathAndQuery = "/Default.aspx")
        {
            return Execute(handler, new TestWorkerRequest("GET", pathAndQuery, null, null));
        }

        /// <summary>
        /// Serves a postback: every hidden input of the previous response is posted with the given fields.
        /// </summary>
        public static Response Post(IHttpHandler handler, Response previous, NameValueCollection fields)
        {
            return Execute(handler, WebHost.CreateRequest(previous.Path, previous, fields));
        }

        /// <summary>
        /// Serves a GET, or with a previous response a postback of its hidden inputs and the given fields, through
        /// the application's own pipeline (web.config handlers, output cache, App_Browsers, the site's pages).
        /// </summary>
        public static Response Serve(string pathAndQuery, Response previous = null, NameValueCollection fields = null)
        {
            TestWorkerRequest request = WebHost.CreateRequest(pathAndQuery, previous, fields);
            HttpRuntime.ProcessRequest(request);
            if (!request.Ended.WaitOne(TimeSpan.FromMinutes(2)))
            {
                throw new TimeoutException("The request to " + pathAndQuery + " did not end.");
            }
            request.Response.Path = pathAndQuery;
            return request.Response;
        }

        /// <summary>
        /// Runs code with HttpContext.Current set to a GET request of the path.
        /// </summary>
        public static void Run(string pathAndQuery, Action<HttpContext> action)
        {
            lock (Sync)
            {
                HttpContext context = new HttpContext(new TestWorkerRequest("GET", pathAndQuery, null, null));
                HttpContext.Current = context;
                try
                {
                    action(context);
                }
                finally
                {
                    HttpContext.Current = null;
                }
            }
        }

        private static TestWorkerRequest CreateRequest(string pathAndQuery, Response previous, NameValueCollection fields)
        {
            if (previous == null)
            {
                return new TestWorkerRequest("GET", pathAndQuery, null, null);
            }
            NameValueCollection form = new NameValueCollection();
            foreach (Match input in Regex.Matches(previous.Html, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                Match name = Regex.Match(input.Value, "name=\"([^\"]*)\"");
                Match value = Regex.Match(input.Value, "value=\"([^\"]*)\"");
                if (name.Success)
                {
                    form[name.Groups[1].Value] = value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : string.Empty;
                }
            }
            if (fields != null)
            {
                foreach (string key in fields)
                {
                    form[key] = fields[key];
                }
            }
            StringBuilder body = new StringBuilder();
            foreach (string key in form)
            {
                body.Append(body.Length == 0 ? string.Empty : "&").Append(HttpUtility.UrlEncode(key)).Append('=').Append(HttpUtility.UrlEncode(form[key]));
            }
            return new TestWorkerRequest("POST", pathAndQuery, Encoding.UTF8.GetBytes(body.ToString()), "application/x-www-form-urlencoded");
        }

        private static Response Execute(IHttpHandler handler, TestWorkerRequest request)
        {
            lock (Sync)
            {
                HttpContext context = new HttpContext(request);
                HttpContext.Current = context;
                try
                {
                    handler.ProcessRequest(context);
                    context.Response.Flush();
                }
                finally
                {
                    request.EndOfRequest();
                    HttpContext.Current = null;
                }
                request.Response.Path = request.GetRawUrl();
                return request.Response;
            }
        }
    }
}
