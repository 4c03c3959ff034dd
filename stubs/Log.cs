// Stand-in for the CMS utility logger (Telerik.Utilities.Log): writes to System.Diagnostics.Trace.
namespace Telerik.Utilities
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Logs errors.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Logs an exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public static void Exception(Exception ex)
        {
            Log.Exception(null, null, ex);
        }

        /// <summary>
        /// Logs an exception with its source and a message.
        /// </summary>
        /// <param name="source">The object that reports it, or null.</param>
        /// <param name="message">The message.</param>
        /// <param name="ex">The exception.</param>
        public static void Exception(object source, string message, Exception ex)
        {
            Trace.TraceError("{0}{1}{2}", source == null ? string.Empty : source + ": ", message == null ? string.Empty : message + " ", ex);
        }
    }
}
