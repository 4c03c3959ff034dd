// PLACEHOLDER
namespace Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery.Strategies
{
    using System;

    public class MinimumSubmissionTime : IAutoBotDiscoveryStrategy
    {
        public bool IsEnabled { get; set; }
        public string ErrorMessage { get; set; }
        public int MinTimeout { get; set; }
        public DateTime RenderedAt { get; set; }
    }
}
