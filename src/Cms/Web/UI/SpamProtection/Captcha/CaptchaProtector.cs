// PLACEHOLDER
namespace Telerik.Cms.Web.UI.SpamProtection.Captcha
{
    using System;
    using System.Web.UI;
    using Telerik.Web.UI.SpamProtection;

    public class CaptchaProtector : ISpamProtector
    {
        public class DefaultTemplate : ITemplate
        {
            public void InstantiateIn(Control container) { throw new NotImplementedException(); }
        }
        public ITemplate Template { set { throw new NotImplementedException(); } }
        public CaptchaImage CaptchaImage { get { throw new NotImplementedException(); } }
        public string PrevGuid { set { throw new NotImplementedException(); } }
        public int MaxTimeout { get; set; }
        public string TextBoxCssClass { get; set; }
        public string ExpirationErrorMessage { get; set; }
        public string InvalidInputErrorMessage { get; set; }
        public short TextBoxTabIndex { get; set; }
        public string TextBoxAccessKey { get; set; }
        public string TextBoxLabel { get; set; }
        public string TextBoxLabelCssClass { get; set; }
        public bool IsValid { get { throw new NotImplementedException(); } }
        public string ErrorMessage { get; set; }
        public bool IsEnabled { get; set; }
        public void GenerateNewCaptcha() { throw new NotImplementedException(); }
        public void AddChildControls(Control container) { throw new NotImplementedException(); }
        public void LoadPostBackData(Control container) { throw new NotImplementedException(); }
        public void ValidatePostBackData() { throw new NotImplementedException(); }
        public void PreRenderHandler() { throw new NotImplementedException(); }
    }
}
