namespace Telerik.Cms.Web.UI
{
    using System.Collections.Generic;

    /// <summary>
    /// An editor that needs the values of other properties of the edited control.
    /// </summary>
    public interface IControlPropertyEditor
    {
        /// <summary>
        /// Gets the names of the properties the editor depends on, with their values.
        /// </summary>
        IDictionary<string, object> DependentProperties { get; }
    }
}
