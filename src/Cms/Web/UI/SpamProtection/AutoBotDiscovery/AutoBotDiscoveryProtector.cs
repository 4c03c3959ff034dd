// PLACEHOLDER
namespace Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery.Strategies;
    using Telerik.Web.UI.SpamProtection;

    public class AutoBotDiscoveryProtector : ISpamProtector
    {
        public HiddenTextBox HiddenTextBoxStrat { get { throw new NotImplementedException(); } }
        public MinimumSubmissionTime MinSubmTimeStrat { get { throw new NotImplementedException(); } }
        public List<IAutoBotDiscoveryStrategy> AutoBotFindStrats { get { throw new NotImplementedException(); } }
        public bool IsValid { get { throw new NotImplementedException(); } }
        public string ErrorMessage { get; set; }
        public bool IsEnabled { get; set; }
        public void AddChildControls(Control container) { throw new NotImplementedException(); }
        public void LoadPostBackData(Control container) { throw new NotImplementedException(); }
        public void ValidatePostBackData() { throw new NotImplementedException(); }
        public void PreRenderHandler() { throw new NotImplementedException(); }
    }
}
