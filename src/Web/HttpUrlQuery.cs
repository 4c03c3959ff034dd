namespace Telerik.Web
{
    using System.Collections.Specialized;
    using System.Text;
    using System.Web;

    /// <summary>
    /// A writable copy of a query string collection that renders itself as the query part of a URL.
    /// </summary>
    public class HttpUrlQuery
    {
        private NameValueCollection values;

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpUrlQuery"/> class with a copy of the query.
        /// </summary>
        /// <param name="query">The query values to copy.</param>
        public HttpUrlQuery(NameValueCollection query)
        {
            this.values = query == null ? new NameValueCollection() : new NameValueCollection(query);
        }

        /// <summary>
        /// Gets or sets a query value; setting adds the key or replaces its value. Values are not encoded again.
        /// </summary>
        /// <param name="key">The query key.</param>
        public string this[string key]
        {
            get { return this.values[key]; }
            set { this.values[key] = value; }
        }

        /// <summary>
        /// Removes a key; a null or empty key is ignored.
        /// </summary>
        /// <param name="key">The query key.</param>
        public void Remove(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                this.values.Remove(key);
            }
        }

        /// <summary>
        /// Returns the query part, starting with "?", or an empty string when no value is left.
        /// </summary>
        public override string ToString()
        {
            StringBuilder query = new StringBuilder();
            foreach (string key in this.values.AllKeys)
            {
                foreach (string value in this.values.GetValues(key) ?? new string[] { string.Empty })
                {
                    query.Append(query.Length == 0 ? "?" : "&");
                    if (key != null)
                    {
                        query.Append(HttpUtility.UrlEncode(key)).Append('=');
                    }
                    query.Append(value);
                }
            }
            return query.ToString();
        }
    }
}
