namespace Telerik.Framework.Web
{
    /// <summary>
    /// Defines how the controls are traversed.
    /// </summary>
    public enum TraverseMethod
    {
        /// <summary>
        /// Controls' siblings are processed before the children.
        /// </summary>
        BreadthFirst,
        /// <summary>
        /// Controls' children are processed before the siblings.
        /// </summary>
        DepthFirst
    }
}
