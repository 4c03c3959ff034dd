using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.ComponentModel;
using System.Web;
using System.Drawing.Design;
using System.Collections.Specialized;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Web.UI.SpamProtection.Captcha;
using Telerik.Cms.Web.UI.Design;
using Telerik.Framework.Web.Design;
using Telerik.Framework.Web;
using Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery;
using Telerik.Cms.Web.UI.SpamProtection;

namespace Telerik.Web.UI.SpamProtection
{
    [System.Web.UI.ToolboxData("<{0}:SpamProtector runat=\"server\"></{0}:SpamProtector>")]
    [ControlDesigner("Telerik.Cms.Web.UI.SpamProtection.Design.SpamProtectorControlDesigner, Telerik.Cms.Web.UI")]
    public partial class SpamProtector : CacheSubstitutionCompositeControl, IValidatedControl, IValidator, IPostBackDataHandler, INamingContainer
    {
        #region Members

        /// <summary>
        /// Name of the embedded ascx resource used as the default CAPTCHA layout when no external
        /// template path is set.
        /// </summary>
        public const string CaptchaLayoutTemplateName = "Telerik.Cms.Web.UI.Resources.ControlTemplates.CaptchaProtector.ascx";
        protected ITemplate captchaLayoutTemplate;
        
        /// <summary>
        /// Indicates whether the server control post back data is valid or not.
        /// </summary>
        private bool isValid;
        private string errorMessage;
        private string validationGroup;
        /// <summary>
        /// Restored from control state on postback and pushed into the CAPTCHA protector, so the
        /// answer is checked against the image shown on the previous request.
        /// </summary>
        public string CaptchPrevGuidInternal;
        /// <summary>
        /// Restored from control state so the minimum submission time is measured from when the
        /// form was first rendered, not from the postback.
        /// </summary>
        public DateTime AutoBotRenderedAtInternal;
        private string errorMessageCssClass;
        /// <summary>
        /// Holds only the protectors whose Enable property was set to true; the order of enabling
        /// is the order of validation.
        /// </summary>
        protected List<ISpamProtector> spamProtectors;
        protected CaptchaProtector captcha;
        protected AutoBotDiscoveryProtector autoBotFind;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the substitution page mode of the control.
        /// </summary>
        public override SubstitutionPageMode PageMode
        {
            // Full substitution mode keeps the control out of output caching, since each render
            // needs a fresh CAPTCHA and render time.
            get { return SubstitutionPageMode.Full; }
        }

        /// <summary>
        /// Message to display in a Validation Summary when the validation fails.
        /// </summary>
        [Category("Appearance")]
        [Browsable(false)]
        [DefaultValue("The text you typed does not match the text in the image.")]
        [Description("Message to display in a Validation Summary when the CAPTCHA fails to validate.")]
        [Bindable(true)]
        public string ErrorMessage
        {
            get
            {
                // The message is only exposed while the control is invalid, so a validation
                // summary shows nothing after a successful check.
                if (!this.isValid)
                {
                    return this.errorMessage;
                }
                return string.Empty;
            }
            set { this.errorMessage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the post back data is valid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Is Valid")]
        public bool IsValid
        {
            get { return this.isValid; }
            set { this.isValid = value; }
        }

        /// <summary>
        /// Validation group name used to bind the control to a button for validation.
        /// </summary>
        [DefaultValue("")]
        [Category("Behavior")]
        [Description("Validation group name used to bind the Spam Protector to a button for validation.")]
        public string ValidationGroup
        {
            get { return this.validationGroup; }
            set { this.validationGroup = value; }
        }

        /// <summary>
        /// Gets or sets whether the control is enabled. Disabling it marks the control as valid.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                // Turning the control off also clears any earlier failure; turning it back on
                // leaves isValid unchanged.
                if (!value)
                {
                    this.isValid = true;
                }
            }
        }

        /// <summary>
        /// The validation error message CSS class.
        /// </summary>
        [DefaultValue("")]
        [Description("The validation error message CSS class.")]
        [Category("Appearance")]
        public string ErrorMessageCssClass
        {
            get { return this.errorMessageCssClass; }
            set { this.errorMessageCssClass = value; }
        }

        #endregion

        #region Control Members

        /// <summary>
        /// Initializes a new instance of the SpamProtector class.
        /// </summary>
        public SpamProtector()
        {
            this.isValid = true;
            this.spamProtectors = new List<ISpamProtector>();
            this.captcha = new CaptchaProtector();
            this.autoBotFind = new AutoBotDiscoveryProtector();
        }

        /// <summary>
        /// When the implementing class overrides the Validate method, </para>
        /// it performs validation on a server control and its input. </para>
        /// Used for initial registering from the Page class.
        /// </summary>
        public void Validate()
        {
            // Stops at the first failing protector, so only that protector's message is reported
            // and later ones are not run.
            foreach (ISpamProtector spamProtector in spamProtectors)
            {
                spamProtector.ValidatePostBackData();
                if (!spamProtector.IsValid)
                {
                    this.isValid = false;
                    this.errorMessage = spamProtector.ErrorMessage;
                    return;
                }
            }
            // Reached only when every enabled protector passed; with none enabled the control is
            // always valid.
            this.isValid = true;
        }

        /// <summary>
        /// Lets each enabled protector read its posted data from the panel. Always returns false, so
        /// no change event is raised.
        /// </summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // The panel is created in CreateChildControls, so its child inputs must exist before
            // post data can be read from them.
            Control spamProtectorPanel = FindControl("SpamProtectorPanel");
            foreach (ISpamProtector sp in spamProtectors)
            {
                sp.LoadPostBackData(spamProtectorPanel);
            }

            // Returning false means RaisePostDataChangedEvent is never called for this control.
            return false;
        }

        /// <summary>
        /// Signals the control that its post back data has changed.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
        }

        /// <summary>
        /// Gets the tag which will store this server controls InnerHtml values. </para>
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>
        /// The method that will be overridden by the user of this class. It should contain
        /// the attribute decorated child controls logic.
        /// </summary>
        protected override void CreateChildControls()
        {
            Panel container = new Panel();
            container.ID = "SpamProtectorPanel";
            container.CssClass = CssClass;
            if (this.captcha != null)
            {
                // The template must be assigned before AddChildControls, which builds the CAPTCHA
                // markup from it.
                this.captcha.Template = CaptchaLayoutTemplate;
            }
            foreach (ISpamProtector spamProtector in this.spamProtectors)
            {
                spamProtector.AddChildControls(container);
            }
            Controls.Add(container);
            // Re-applies the values restored from control state, because the child controls may be
            // created after LoadControlState ran.
            InitilizeSpamProtectorPropertiesInternal();
        }

        /// <summary>
        /// Stores the CAPTCHA unique id and the time the auto bot discovery form was rendered into the control state.
        /// </summary>
        protected override object SaveControlState()
        {
            // Order matters: LoadControlState reads index 0 as the CAPTCHA id string and index 1
            // as the render DateTime.
            return new object[]
            {
               captcha.CaptchaImage.UniqueId,
               autoBotFind.MinSubmTimeStrat.RenderedAt
            };
        }

        /// <summary>
        /// Loads the control state assigning the values for CAPTCHA Prev GUID and the auto bot discovery render time.
        /// </summary>
        protected override void LoadControlState(object state)
        {
            if (state != null)
            {
                object[] array = (object[])state;
                this.CaptchPrevGuidInternal = (string)array[0];
                this.AutoBotRenderedAtInternal = (DateTime)array[1];
                // Also called from CreateChildControls, so the restored values reach the
                // protectors whichever runs first.
                this.InitilizeSpamProtectorPropertiesInternal();
            }
            
        }

        public void InitilizeSpamProtectorPropertiesInternal()
        {
            this.captcha.PrevGuid = this.CaptchPrevGuidInternal;
            this.autoBotFind.MinSubmTimeStrat.RenderedAt = this.AutoBotRenderedAtInternal;
        }

        /// <summary>
        /// Delivers the Init event and registers the current instance for validation. </para>
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Control state is only saved and loaded for controls registered here; without it the
            // CAPTCHA id and render time are lost between requests.
            Page.RegisterRequiresControlState(this);

            // The check stops the validator being added twice when OnInit runs again for the same
            // instance.
            if (!Page.Validators.Contains(this))
            {
                Page.Validators.Add(this);
            }
        }

        /// <summary>
        /// Delivers the Unload event. </para>
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            if (Page != null)
            {
                // Unregisters the validator so the page's validator collection does not keep a
                // reference to this control after the request.
                Page.Validators.Remove(this);
            }

            base.OnUnload(e);
        }

        /// <summary>
        /// Generates a new captcha. </para>
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            foreach (ISpamProtector spamProtector in this.spamProtectors)
            {
                // Each protector prepares its output first; the minimum time strategy is expected
                // to stamp its render time here, before SaveControlState.
                spamProtector.PreRenderHandler();
            }
            // Requests LoadPostData on the next postback even when no form field carries this
            // control's unique id.
            Page.RegisterRequiresPostBack(this);
                if (Visible)
                {
                    // A new CAPTCHA is generated on every visible render, so each failed attempt
                    // shows a new image.
                    captcha.GenerateNewCaptcha();
                }

                if (!this.isValid)
                {
                    // The panel always exists because CreateChildControls ran before PreRender.
                    Panel spamProtectorPanel = (Panel)FindControl("SpamProtectorPanel");
                    Label errorLabel = new Label();
                    errorLabel.Text = this.errorMessage;
                    errorLabel.CssClass = errorMessageCssClass;
                    spamProtectorPanel.Controls.Add(errorLabel);
                }
                base.OnPreRender(e);
        }
        #endregion
    }
}
