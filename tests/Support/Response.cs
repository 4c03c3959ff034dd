/*
 * Holds the status, headers, raw body and UTF-8 text that an in-process request produced;
 * TestWorkerRequest fills it while the pipeline writes, and WebHost sets the path afterwards.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// What an in-process request answered.
    /// </summary>
    public sealed class Response
    {
        public Response()
        {
            // Stays 200 unless the runtime reports another code through SendStatus.
            this.StatusCode = 200;
            this.Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public int StatusCode { get; internal set; }
        public string ContentType { get; internal set; }
        public Dictionary<string, string> Headers { get; private set; }
        public byte[] Body { get; internal set; }
        public string Html { get; internal set; }
        public string Path { get; internal set; }
    }
}
