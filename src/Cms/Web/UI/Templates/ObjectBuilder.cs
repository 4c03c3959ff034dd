// PLACEHOLDER
namespace Telerik.Cms.Web.UI.Templates
{
    internal class ObjectBuilder
    {
    }
}
