/*
 * Message kinds as integers; Default aliases Success, value 0.
 */
namespace Telerik.Cms.Web.UI
{
    public class Enums
    {
        public enum MessageTypes : int
        {
            Success = 0,
            Error = 1,
            Warning = 2,
            Default = Success
        }
    }
}
