namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// A container that holds an instantiated template.
    /// </summary>
    public interface IGenericContainer
    {
    }
}
