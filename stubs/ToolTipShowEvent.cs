// Stand-in for an outside UI suite's tooltip enum (Telerik.Web.UI.ToolTipShowEvent): the one member the library uses.
namespace Telerik.Web.UI
{
    /// <summary>
    /// Tells the target event that shows a tooltip.
    /// </summary>
    public enum ToolTipShowEvent
    {
        /// <summary>
        /// Shown when the target is clicked.
        /// </summary>
        OnClick
    }
}
