/*
 * Answers the ASP.NET runtime's questions about one request from fixed values and from the path,
 * query and body given to the constructor, and captures everything the runtime sends back. Status
 * and headers go straight into the Response object, while body bytes collect in a memory stream.
 * EndOfRequest copies them out and then signals Ended, which callers wait on. The whole entity
 * body is reported as preloaded, so the runtime has nothing further to read.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Web;

    /// <summary>
    /// A GET or POST request served in-process, recording the response.
    /// </summary>
    internal sealed class TestWorkerRequest : HttpWorkerRequest
    {
        private readonly string method;
        private readonly string path;
        private readonly string query;
        private readonly byte[] body;
        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly MemoryStream output = new MemoryStream();

        internal TestWorkerRequest(string method, string pathAndQuery, byte[] body, string contentType)
        {
            this.method = method;
            // Splits at the first '?': "/a.aspx?id=1" gives path "/a.aspx" and query "id=1", and
            // with no '?' the query is empty.
            int q = pathAndQuery.IndexOf('?');
            this.path = q < 0 ? pathAndQuery : pathAndQuery.Substring(0, q);
            this.query = q < 0 ? string.Empty : pathAndQuery.Substring(q + 1);
            // A null body becomes an empty array, so the length overrides below always have an
            // array to measure.
            this.body = body ?? new byte[0];
            this.requestHeaders["Host"] = "localhost";
            // A desktop browser user agent, so browser capability detection has an ordinary
            // browser string to match.
            this.requestHeaders["User-Agent"] = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";
            // Content-Type and Content-Length are sent only when a content type is given, as it is
            // for the POSTs that WebHost builds.
            if (contentType != null)
            {
                this.requestHeaders["Content-Type"] = contentType;
                this.requestHeaders["Content-Length"] = this.body.Length.ToString();
            }
            this.Response = new Response();
            this.Ended = new ManualResetEvent(false);
        }

        internal Response Response { get; private set; }

        internal ManualResetEvent Ended { get; private set; }

        public override string GetUriPath()
        {
            return this.path;
        }

        public override string GetQueryString()
        {
            return this.query;
        }

        public override string GetRawUrl()
        {
            // Rebuilds the URL the constructor split, leaving out the '?' when the query is empty.
            return this.query.Length == 0 ? this.path : this.path + "?" + this.query;
        }

        public override string GetHttpVerbName()
        {
            return this.method;
        }

        public override string GetHttpVersion()
        {
            return "HTTP/1.0";
        }

        public override string GetRemoteAddress()
        {
            return "127.0.0.1";
        }

        public override int GetRemotePort()
        {
            return 50000;
        }

        public override string GetLocalAddress()
        {
            return "127.0.0.1";
        }

        public override int GetLocalPort()
        {
            return 80;
        }

        public override string GetServerName()
        {
            return "localhost";
        }

        public override string GetFilePath()
        {
            return this.path;
        }

        public override string GetFilePathTranslated()
        {
            return this.MapPath(this.path);
        }

        public override string GetPathInfo()
        {
            return string.Empty;
        }

        public override string GetAppPath()
        {
            return "/";
        }

        public override string GetAppPathTranslated()
        {
            return WebHost.AppRoot;
        }

        public override string MapPath(string virtualPath)
        {
            // Strips leading '~' and '/' so Path.Combine does not treat the path as rooted;
            // "/Default.aspx" becomes AppRoot followed by "Default.aspx".
            return Path.Combine(WebHost.AppRoot, virtualPath.TrimStart('~', '/'));
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return this.body;
        }

        public override int GetPreloadedEntityBodyLength()
        {
            return this.body.Length;
        }

        public override int GetTotalEntityBodyLength()
        {
            return this.body.Length;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override int ReadEntityBody(byte[] buffer, int size)
        {
            // The whole body was preloaded, so nothing is left to read and this returns 0.
            return 0;
        }

        public override string GetKnownRequestHeader(int index)
        {
            string value;
            // Turns the runtime's header index into its name and looks it up case-insensitively; a
            // header that was never set yields null.
            return this.requestHeaders.TryGetValue(HttpWorkerRequest.GetKnownRequestHeaderName(index), out value) ? value : null;
        }

        public override string GetUnknownRequestHeader(string name)
        {
            string value;
            return this.requestHeaders.TryGetValue(name, out value) ? value : null;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            this.Response.StatusCode = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            // Known headers are stored under their names in the same dictionary, so EndOfRequest
            // can find Content-Type there; a header sent twice keeps its last value.
            this.SendUnknownResponseHeader(HttpWorkerRequest.GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            this.Response.Headers[name] = value;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            this.output.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
            {
                // Reads at most length bytes from the offset and writes only as many as were
                // actually read, so a short file gives a shorter body.
                file.Seek(offset, SeekOrigin.Begin);
                byte[] data = new byte[length];
                int read = file.Read(data, 0, data.Length);
                this.output.Write(data, 0, read);
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            throw new NotSupportedException();
        }

        public override void FlushResponse(bool finalFlush)
        {
        }

        public override void EndOfRequest()
        {
            this.Response.Body = this.output.ToArray();
            // Decodes the body as UTF-8 whatever charset the Content-Type names.
            this.Response.Html = Encoding.UTF8.GetString(this.Response.Body);
            string type;
            this.Response.ContentType = this.Response.Headers.TryGetValue("Content-Type", out type) ? type : null;
            // Signals last, after Body, Html and ContentType are set, so a waiter never sees a
            // half-filled Response.
            this.Ended.Set();
        }
    }
}
