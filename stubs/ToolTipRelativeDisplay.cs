// Stand-in for an outside UI suite's tooltip enum (Telerik.Web.UI.ToolTipRelativeDisplay): the one member the library uses.
namespace Telerik.Web.UI
{
    /// <summary>
    /// Tells what a tooltip is placed relative to.
    /// </summary>
    public enum ToolTipRelativeDisplay
    {
        /// <summary>
        /// Placed relative to the target element.
        /// </summary>
        Element
    }
}
