namespace Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery
{
    using Telerik.Web.UI.SpamProtection;

    /// <summary>
    /// A way of telling a bot from a person by how it fills in or posts the form. The
    /// <see cref="AutoBotDiscoveryProtector"/> runs its strategies through the spam protector
    /// members: adding controls, reading and checking the post, and preparing the render.
    /// </summary>
    public interface IAutoBotDiscoveryStrategy : ISpamProtector
    {
    }
}
