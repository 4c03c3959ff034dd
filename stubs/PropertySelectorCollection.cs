// Stand-in for the CMS property selector map of the "frameworkConfig" section.
namespace Telerik.Framework.Configuration
{
    using System.Collections.Generic;

    /// <summary>
    /// The web editors keyed by editor type name.
    /// </summary>
    public class PropertySelectorCollection : Dictionary<string, ConfigValueElement>
    {
    }
}
