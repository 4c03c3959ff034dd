using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Web.UI.Design;
using Telerik.Framework.Web.Design;
using System.Web.UI;
using Telerik.Framework.Web;
using Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery;
using Telerik.Cms.Web.UI.SpamProtection;

namespace Telerik.Web.UI.SpamProtection
{
    using Telerik.Cms.Web.UI.SpamProtection.Captcha;

    public partial class SpamProtector 
    { 
        #region Captcha Protector

        #region CAPTCHA Properties
        /// <summary>
        /// Height of generated CAPTCHA image.
        /// </summary>
        [Category("Captcha")]
        [Description("Height of generated CAPTCHA image.")]
        public int CaptchaImageHeight
        {
            // All CAPTCHA properties forward to the inner protector; they are not kept in view
            // state, so markup or code must set them on every request.
            get { return captcha.CaptchaImage.Height; }
            set { captcha.CaptchaImage.Height = value; }
        }

        /// <summary>
        /// Width of generated CAPTCHA image.
        /// </summary>
        [Category("Captcha")]
        [Description("Width of generated CAPTCHA image.")]
        public int CaptchaImageWidth
        {
            get { return captcha.CaptchaImage.Width; }
            set { captcha.CaptchaImage.Width = value; }
        }

        /// <summary>
        /// Number of CaptchaPossibleChars used in the CAPTCHA text
        /// </summary>
        [Category("Captcha")]
        [Description("Number of CaptchaPossibleChars used in the CAPTCHA text")]
        public int CaptchaLength
        {
            // This is the number of characters in the generated text, for example 5 gives a
            // five-character code.
            get { return captcha.CaptchaImage.TextLength; }
            set { captcha.CaptchaImage.TextLength = value; }
        }

        /// <summary>
        /// Characters used to render CAPTCHA text. 
        /// A character will be picked randomly from the string.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("")]
        [Description("Characters used to render CAPTCHA text. A character will be picked randomly from the string.")]
        public CaptchaImage.PossibleChars CaptchaPossibleChars
        {
            get { return captcha.CaptchaImage.TextChars; }
            set { captcha.CaptchaImage.TextChars = value; }
        }

        /// <summary>
        /// Font used to render CAPTCHA text. 
        /// If font name is blank, a random font will be chosen.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("")]
        [Description("Font used to render CAPTCHA text. If font name is blank, a random font will be chosen.")]
        public CaptchaImage.Fonts CaptchaFontFamilyName
        {
            get { return captcha.CaptchaImage.Font; }
            set { captcha.CaptchaImage.Font = value; }
        }

        /// <summary>
        /// Amount of random font warping used on the CAPTCHA text
        /// </summary>
        [Category("Captcha")]
        [DefaultValue(CaptchaImage.FontWarpFactor.Low)]
        [Description("Amount of random font warping used on the CAPTCHA text")]
        public CaptchaImage.FontWarpFactor CaptchaFontWarp
        {
            get { return captcha.CaptchaImage.FontWarp; }
            set { captcha.CaptchaImage.FontWarp = value; }
        }

        /// <summary>
        /// Amount of background noise to generate in the CAPTCHA image
        /// </summary>
        [Category("Captcha")]
        [DefaultValue(CaptchaImage.BackgroundNoiseLevel.Low)]
        [Description("Amount of background noise to generate in the CAPTCHA image")]
        public CaptchaImage.BackgroundNoiseLevel CaptchaBackgroundNoise
        {
            get { return captcha.CaptchaImage.BackgroundNoise; }
            set { captcha.CaptchaImage.BackgroundNoise = value; }
        }

        /// <summary>
        /// Add line noise to the CAPTCHA image
        /// </summary>
        [Category("Captcha")]
        [DefaultValue(CaptchaImage.LineNoiseLevel.None)]
        [Description("Add line noise to the CAPTCHA image")]
        public CaptchaImage.LineNoiseLevel CaptchaLineNoise
        {
            get { return captcha.CaptchaImage.LineNoise; }
            set { captcha.CaptchaImage.LineNoise = value; }
        }

        /// <summary>
        /// The maximum number of time in minutes the CAPTCHA will be cached and valid. 
        /// If users are too slow, they might be CAPTCHA hack attempts.
        /// Set to zero to disable
        /// </summary>
        [Category("Captcha")]
        [Description("Maximum number of minutes CAPTCHA will be cached and valid. If you're too slow, you may be a CAPTCHA hack attempt. Set to zero to disable.")]
        public int CaptchaMaxTimeout
        {
            // Zero turns off the timeout, as stated in the property description.
            get { return captcha.MaxTimeout; }
            set { captcha.MaxTimeout = value; }
        }

        /// <summary>
        /// The CSS class applied to the CAPTCHA input textbox.
        /// </summary>
        [Category("Captcha")]
        [Description("The CSS class applied to the CAPTCHA input textbox.")]
        public string CaptchaTextBoxCssClass
        {
            get { return captcha.TextBoxCssClass; }
            set { captcha.TextBoxCssClass = value; }
        }

        /// <summary>
        /// The CAPTCHA image alternative text.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("")]
        [Description("The CAPTCHA image alternative text.")]
        public string CaptchaImageAltText
        {
            get { return captcha.CaptchaImage.ImageAlternativeText; }
            set { captcha.CaptchaImage.ImageAlternativeText = value; }
        }

        /// <summary>
        /// The CAPTCHA expired error message.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("CAPTCHA session expired")]
        [Description("The CAPTCHA expired error message.")]
        public string CaptchaExpirationMsg
        {
            get { return captcha.ExpirationErrorMessage; }
            set { captcha.ExpirationErrorMessage = value; }
        }

        /// <summary>
        /// The CAPTCHA invalid input error message.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("CAPTCHA invalid input")]
        [Description("The CAPTCHA invalid input error message.")]
        public string CapcthaInvalidInputMsg
        {
            get { return captcha.InvalidInputErrorMessage; }
            set { captcha.InvalidInputErrorMessage = value; }
        }
        /// <summary>
        /// The CAPTCHA image CSS class.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("")]
        [Description("The CAPTCHA image CSS class.")]
        public string CaptchaImageCssClass
        {
            get { return captcha.CaptchaImage.ImageCssClass; }
            set { captcha.CaptchaImage.ImageCssClass = value; }
        }

        /// <summary>
        /// The tabindex of the CAPTCHA text box.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("")]
        [Description("The tabindex of the CAPTCHA text box.")]
        public short CaptchaTextBoxTabIndex
        {
            // The DefaultValue is an empty string, but the property type is short.
            get { return captcha.TextBoxTabIndex; }
            set { captcha.TextBoxTabIndex = value; }
        }

        /// <summary>
        /// The CAPTCHA text box access key.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("")]
        [Description("The CAPTCHA text box access key.")]
        public string CaptchaTextBoxAccessKey
        {
            get { return captcha.TextBoxAccessKey; }
            set { captcha.TextBoxAccessKey = value; }
        }

        /// <summary>
        /// The CAPTCHA text box label.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("Type the code shown")]
        [Description("The CAPTCHA text box access key.")]
        public string CaptchaTextBoxLabel
        {
            get { return captcha.TextBoxLabel; }
            set { captcha.TextBoxLabel = value; }
        }

        /// <summary>
        /// Shares the access key description text, but sets the CSS class of the CAPTCHA text box
        /// label.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("")]
        [Description("The CAPTCHA text box access key.")]
        public string CaptchaTextBoxLabelCssClass
        {
            get { return captcha.TextBoxLabelCssClass; }
            set { captcha.TextBoxLabelCssClass = value; }
        }

        /// <summary>
        /// Indicator whether to enable the CAPTCHA or not.
        /// </summary>
        [Category("Captcha")]
        [DefaultValue("")]
        [Description("Indicator whether to enable the CAPTCHA or not.")]
        public bool EnableCaptcha
        {
            get { return captcha.IsEnabled; }
            set
            {
                // Setting this to true adds the CAPTCHA to the protector list and setting it to
                // false does not remove it. Setting true twice adds it twice, so it is validated
                // twice.
                captcha.IsEnabled = value;
                if (value)
                {
                    this.spamProtectors.Add(captcha);
                }
            }
        }

        /// <summary>
        /// Gets or sets the CaptchLayoutTemplatePath.
        /// </summary>
        [Category("Captcha")]
        [WebSysTemplate(CaptchaLayoutTemplateName, "SpamProtector_Captcha_Template_Desc", "/Common/", true, "2009-01-21")]
        [Description("The path to the external template for the CAPTCHA protector.")]
        public virtual String CaptchaLayoutTemplatePath
        {
            get
            {
                // The path is kept in view state, so it stays set across postbacks; an empty
                // string means no external template.
                object captchTemplatePath = ViewState["CaptchaLayoutTemplatePath"];
                if (captchTemplatePath != null)
                    return ((String)captchTemplatePath);

                return string.Empty;
            }
            set
            {
                ViewState["CaptchaLayoutTemplatePath"] = value;
            }
        }

        /// <summary>
        /// Gets Or Sets the CaptchaLayoutTemplate.
        /// </summary>
        [TemplateContainer(typeof(SpamProtector))]
        [WebSysDescription("SpamProtector_Captcha_Template_Desc")]
        [DefaultValueAttribute(typeof(ITemplate), "")]
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public virtual ITemplate CaptchaLayoutTemplate
        {
            get
            {
                // The template is created once and then cached; changing the path afterwards has
                // no effect on this instance.
                if (captchaLayoutTemplate == null)
                {
                    captchaLayoutTemplate = CreateCaptchaLayoutTemplate();
                }
                
                if (captchaLayoutTemplate == null)
                {
                    // Falls back to the built-in layout when an override of CreateCaptchaLayoutTemplate
                    // returns null; a missing external ascx throws in ControlUtils.GetTemplate instead.
                    captchaLayoutTemplate = new CaptchaProtector.DefaultTemplate();
                }

                return captchaLayoutTemplate;
            }
            set
            {
                captchaLayoutTemplate = value;
            }
        }


        /// <summary>
        /// Creaetes the layout template dynamically from an external ascx file.
        /// </summary>
        protected virtual ITemplate CreateCaptchaLayoutTemplate()
        {
            // Loads the template from CaptchaLayoutTemplatePath; when that is empty, from this type's
            // controlsConfig view map entry, else from the CaptchaLayoutTemplateName resource.
            return ControlUtils.GetTemplate(
                                        CaptchaLayoutTemplatePath,
                                        CaptchaLayoutTemplateName,
                                        typeof(SpamProtector),
                                        this.GetType(),
                                        GetType(),
                                        string.Empty
                                                          );
        }
        #endregion
        #endregion
    }
}
