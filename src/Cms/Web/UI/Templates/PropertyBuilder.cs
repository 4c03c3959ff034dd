// PLACEHOLDER
namespace Telerik.Cms.Web.UI.Templates
{
    internal class PropertyBuilder : ObjectBuilder
    {
    }
}
