namespace Telerik.Framework.Web
{
    using System.Collections.Generic;

    /// <summary>
    /// A view of a control that can be reached through a command route.
    /// </summary>
    public interface IViewModeControl
    {
        /// <summary>
        /// Gets the name of the view, which is its command name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the display title of the view.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the route segments that lead to this view.
        /// </summary>
        IList<string> Route { get; }

        /// <summary>
        /// Gets the query string key of the item parameter.
        /// </summary>
        string ParameterKey { get; }

        /// <summary>
        /// Gets the query string key of the parent id.
        /// </summary>
        string ParentIdKey { get; }
    }
}
