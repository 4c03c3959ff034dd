// PLACEHOLDER
namespace Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery
{
    public interface IAutoBotDiscoveryStrategy
    {
    }
}
