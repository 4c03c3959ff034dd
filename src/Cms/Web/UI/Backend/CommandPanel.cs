namespace Telerik.Cms.Web.UI.Backend
{
    using System.Web.UI;

    /// <summary>
    /// The naming container into which a backend command layout template is instantiated.
    /// </summary>
    public class CommandPanel : Control, INamingContainer
    {
    }
}
