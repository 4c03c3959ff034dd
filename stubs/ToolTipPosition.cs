// Stand-in for an outside UI suite's tooltip enum (Telerik.Web.UI.ToolTipPosition): the one member the library uses.
namespace Telerik.Web.UI
{
    /// <summary>
    /// Tells where a tooltip is placed.
    /// </summary>
    public enum ToolTipPosition
    {
        /// <summary>
        /// Below the target, aligned to its left edge.
        /// </summary>
        BottomLeft
    }
}
