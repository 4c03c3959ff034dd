/*
 * Provides the design-time editing surface for a SpamProtector. It loads a user-control template,
 * or an empty fallback when the template file is absent, into a private Container, then fills that
 * template's inputs from the protector's captcha and bot-detection settings. Change events from
 * those inputs go back through UpdateProperty, and text and list changes also raise
 * OnPropertyChanged. On pre-render, while a protector is attached, a CaptchaImage is built from
 * the current settings, cached for 120 seconds under its UniqueId, and shown through a
 * CaptchaImage.axd URL carrying that id. OnPreRender relies on the component and container that
 * CreateChildControls sets up.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Web.UI.SpamProtection.Captcha;
using Telerik.Framework.Web.Design;
using Telerik.Web.UI.SpamProtection;

namespace Telerik.Cms.Web.UI.SpamProtection.Design
{
    /// <summary>
    /// Holds the template, the container it was instantiated into and the SpamProtector being
    /// edited. The container is rebuilt on each CreateChildControls call, while a template that has
    /// already been loaded is kept and reused.
    /// </summary>
    public class SpamProtectorControlDesigner : ControlDesigner
    {
        /// <summary>
        /// Once assigned through ItemTemplate or loaded from disk, this template is reused by later
        /// CreateChildControls calls; the path lookup only runs while it is null.
        /// </summary>
        private System.Web.UI.ITemplate itemTemplate;
        /// <summary>
        /// Recreated on each CreateChildControls call, so its cached control lookups never outlive
        /// one build of the child tree.
        /// </summary>
        private Container container;

        public System.Web.UI.ITemplate ItemTemplate
        {
            get
            {
                return this.itemTemplate;
            }
            set
            {
                this.itemTemplate = value;
            }
        }

        /// <summary>
        /// Stored in ViewState so it survives postbacks. A null or empty stored value yields the
        /// built-in default path, so assigning an empty string restores that default. It is only
        /// read while no template has been loaded.
        /// </summary>
        public string ItemTemplatePath
        {
            get
            {
                string path = (string)this.ViewState["ItemTemplatePath"];
                if (!string.IsNullOrEmpty(path))
                    return path;

                return @"~/Sitefinity/Admin/ControlTemplates/Forms/FormSpamProtectorControlDesigner.ascx";
            }
            set
            {
                this.ViewState["ItemTemplatePath"] = value;
            }
        }

        /// <summary>
        /// Left empty, together with RenderEndTag, so no outer element of the designer wraps the
        /// template's markup and only the child controls are written.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }

        protected override void CreateChildControls()
        {
            // Clearing first keeps a repeated call from leaving an earlier container next to the
            // new one.
            this.Controls.Clear();
            this.container = new Container(this);

            // An ItemTemplate assigned from outside, or one loaded on an earlier call, skips the
            // path lookup entirely.
            if (this.itemTemplate == null && this.Page != null)
            {
                string path = this.ItemTemplatePath;
                // The path is checked against the physical file, so a missing .ascx falls back to
                // the empty DefaultItemTemplate instead of calling LoadTemplate on a file that is
                // not there. For example, a deleted default template gives a designer with no
                // inputs and no sample image.
                if (System.IO.File.Exists(this.Page.MapPath(path)))
                {
                    this.itemTemplate = this.Page.LoadTemplate(path);
                }
                else
                {
                    this.itemTemplate = new DefaultItemTemplate();
                }
            }

            // This must come before the lookups below, because the Container properties search
            // among the controls the template adds here.
            this.itemTemplate.InstantiateIn(this.container);

            // Without a designed SpamProtector, or with the empty fallback template that has no
            // controls to fill, no handlers or values are set, and OnPreRender builds no sample.
            if (this.DesignedControl != null && !(this.itemTemplate is DefaultItemTemplate))
            {
                // The cast throws if the designed control is not a SpamProtector. Setting
                // component here is what later turns on the sample captcha in OnPreRender.
                this.component = (Telerik.Web.UI.SpamProtection.SpamProtector)this.DesignedControl;
                this.properties = System.ComponentModel.TypeDescriptor.GetProperties(this.component);
                this.CreateCaptchaControls();
                this.CreateAutoBotDiscoveryChildControls();
            }

            // The container joins the control tree only after its inputs have been filled and
            // wired.
            this.Controls.Add(this.container);
        }

        /// <summary>
        /// Forwards to the base unchanged. The text and list handlers reach the base through this
        /// override, while the checkbox handler calls the base directly.
        /// </summary>
        public override void UpdateProperty(object ctrl, object component)
        {
            base.UpdateProperty(ctrl, component);
        }

        /// <summary>
        /// Runs on every render of the designer, so each request builds and caches a new sample
        /// image from the settings the component holds at that point.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (this.component != null)
            {
                // Reads the protector's captcha settings as they stand at this render.
                CaptchaImage image = this.CreateCaptchaImage(this.component);
                // The URL below carries only the UniqueId, which is the same key this cache entry
                // is stored under.
                this.CacheCaptcha(image);

                // For an image whose UniqueId is abc, the source becomes the relative address
                // CaptchaImage.axd?guid=abc.
                this.container.CaptchaImage.ImageUrl = this.GetCaptchaImageUrl(image);
            }
        }

        /// <summary>
        /// Each input gets its change handler and then its current value from the component. Each
        /// lookup ID equals the SpamProtector property the input is filled from. The template must
        /// contain all of these controls: a missing one leaves its Container property null, and the
        /// member access on it throws.
        /// </summary>
        private void CreateCaptchaControls()
        {
            // Setting Checked or Text in code here does not raise the handlers just attached; they
            // respond to changes that come back from the browser.
            this.container.CaptchaEnabled.CheckedChanged += new EventHandler(this.Chk_CheckedChanged);
            this.container.CaptchaEnabled.Checked = this.component.EnableCaptcha;

            this.container.CaptchaImageHeight.TextChanged += new EventHandler(this.Txt_TextChanged);
            this.container.CaptchaImageHeight.Text = this.component.CaptchaImageHeight.ToString();

            this.container.CaptchaImageWidth.TextChanged += new EventHandler(this.Txt_TextChanged);
            this.container.CaptchaImageWidth.Text = this.component.CaptchaImageWidth.ToString();

            this.container.CaptchaMaxTimeout.TextChanged += new EventHandler(this.Txt_TextChanged);
            this.container.CaptchaMaxTimeout.Text = this.component.CaptchaMaxTimeout.ToString();

            this.container.CaptchaLength.SelectedIndexChanged += new EventHandler(this.Ddl_SelectedIndexChanged);
            // The list items must use the numeric text of the length as their values; a length of
            // 6 selects the item whose value is "6". Setting SelectedValue to a value no item has
            // throws when the list has items.
            this.container.CaptchaLength.SelectedValue = this.component.CaptchaLength.ToString();

            this.container.CaptchaPossibleChars.SelectedIndexChanged += new EventHandler(this.Ddl_SelectedIndexChanged);
            // The enum-backed lists select by member name, so their items must carry the names of
            // the CaptchaImage enum members as values.
            this.container.CaptchaPossibleChars.SelectedValue = Enum.GetName(typeof(CaptchaImage.PossibleChars), this.component.CaptchaPossibleChars);

            this.container.CaptchaFont.SelectedIndexChanged += new EventHandler(this.Ddl_SelectedIndexChanged);
            this.container.CaptchaFont.SelectedValue = Enum.GetName(typeof(CaptchaImage.Fonts), this.component.CaptchaFontFamilyName);

            this.container.CaptchaBackgroundNoise.SelectedIndexChanged += new EventHandler(this.Ddl_SelectedIndexChanged);
            this.container.CaptchaBackgroundNoise.SelectedValue = Enum.GetName(typeof(CaptchaImage.BackgroundNoiseLevel), this.component.CaptchaBackgroundNoise);

            this.container.CaptchaLineNoise.SelectedIndexChanged += new EventHandler(this.Ddl_SelectedIndexChanged);
            this.container.CaptchaLineNoise.SelectedValue = Enum.GetName(typeof(CaptchaImage.LineNoiseLevel), this.component.CaptchaLineNoise);

            this.container.CaptchaFontWarp.SelectedIndexChanged += new EventHandler(this.Ddl_SelectedIndexChanged);
            this.container.CaptchaFontWarp.SelectedValue = Enum.GetName(typeof(CaptchaImage.FontWarpFactor), this.component.CaptchaFontWarp);

            // The refresh button only adds a class to the captcha section; the postback it causes
            // is what lets OnPreRender build a fresh image.
            this.container.CaptchaRefreshButton.Click += new EventHandler(this.Button_Click);
        }

        /// <summary>
        /// Fills the bot-detection inputs the same way. Each dependent text input gets the disabled
        /// CSS class when its checkbox starts out unchecked.
        /// </summary>
        private void CreateAutoBotDiscoveryChildControls()
        {
            this.container.AutoBotDiscoveryEnabled.CheckedChanged += new EventHandler(this.Chk_CheckedChanged);
            this.container.AutoBotDiscoveryEnabled.Checked = this.component.EnableAutoDiscovery;

            this.container.MinTimeoutEnabled.CheckedChanged += new EventHandler(this.Chk_CheckedChanged);
            this.container.MinTimeoutEnabled.Checked = this.component.EnableMinTimeout;

            this.container.MinTimeout.TextChanged += new EventHandler(this.Txt_TextChanged);
            this.container.MinTimeout.Text = this.component.MinTimeout.ToString();
            // Only a CSS class is set, and the input stays editable. The cast requires the
            // template's MinTimeout control to be a WebControl such as a TextBox. When the box is
            // checked, any class from the template is left as it is.
            if (!this.container.MinTimeoutEnabled.Checked)
            {
                ((WebControl)this.container.MinTimeout).CssClass = "disabled";
            }

            this.container.HiddenTextBoxEnabled.CheckedChanged += new EventHandler(this.Chk_CheckedChanged);
            this.container.HiddenTextBoxEnabled.Checked = this.component.EnableHiddenTextBox;

            this.container.HiddenTextBoxMessage.TextChanged += new EventHandler(this.Txt_TextChanged);
            this.container.HiddenTextBoxMessage.Text = this.component.HiddenTextBoxLabel;
            // Same rule as for MinTimeout: the HiddenTextBoxLabel control must be a WebControl for
            // this cast.
            if (!this.container.HiddenTextBoxEnabled.Checked)
            {
                ((WebControl)this.container.HiddenTextBoxMessage).CssClass = "disabled";
            }

        }

        /// <summary>
        /// Copies each captcha setting from the protector onto a new image and sets the alternative
        /// text to an empty string.
        /// </summary>
        private CaptchaImage CreateCaptchaImage(Telerik.Web.UI.SpamProtection.SpamProtector component)
        {
            return new CaptchaImage
            {
                BackgroundNoise = component.CaptchaBackgroundNoise,
                Font = component.CaptchaFontFamilyName,
                FontWarp = component.CaptchaFontWarp,
                Height = component.CaptchaImageHeight,
                ImageAlternativeText = string.Empty,
                LineNoise = component.CaptchaLineNoise,
                TextChars = component.CaptchaPossibleChars,
                TextLength = component.CaptchaLength,
                Width = component.CaptchaImageWidth
            };
        }

        /// <summary>
        /// Builds a relative URL whose query carries the image's UniqueId, the key CacheCaptcha
        /// stores the image under.
        /// </summary>
        private string GetCaptchaImageUrl(CaptchaImage ci)
        {
            return @"CaptchaImage.axd?guid=" + ci.UniqueId;
        }

        private void CacheCaptcha(CaptchaImage ci)
        {
            // The entry expires 120 seconds after caching, with no sliding extension, so it is
            // gone two minutes after each render whether it was requested or not. NotRemovable
            // keeps memory pressure from evicting it sooner. Cache.Add keeps an existing entry
            // with the same key instead of replacing it.
            System.Web.HttpRuntime.Cache.Add(
                ci.UniqueId,
                ci,
                null,
                System.DateTime.Now.AddSeconds(120),
                System.Web.Caching.Cache.NoSlidingExpiration,
                System.Web.Caching.CacheItemPriority.NotRemovable,
                null);
        }

        /// <summary>
        /// Writes the changed text back to the component through UpdateProperty and then raises
        /// OnPropertyChanged; the list handler below does the same for a new selection.
        /// </summary>
        private void Txt_TextChanged(object sender, EventArgs e)
        {
            this.UpdateProperty(sender, this.component);
            this.OnPropertyChanged(EventArgs.Empty);
        }

        private void Ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateProperty(sender, this.component);
            this.OnPropertyChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Calls the base UpdateProperty directly and raises no OnPropertyChanged, unlike the text
        /// and list handlers.
        /// </summary>
        private void Chk_CheckedChanged(object sender, EventArgs e)
        {
            base.UpdateProperty(sender, this.component);
        }

        /// <summary>
        /// Gives the captcha list item the classes spamOption and spamOptionAdditionalSettings on
        /// the page rendered after this postback.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            this.container.CaptchaListItem.Attributes.Add("class", "spamOption spamOptionAdditionalSettings");
        }

        /// <summary>
        /// Resolves the template's named controls lazily. On first access, each property searches
        /// by type and ID through the base FindControl and keeps the result. A control that is not
        /// found leaves its field null, so callers get null and the search runs again on the next
        /// access.
        /// </summary>
        private class Container : GenericContainer<SpamProtectorControlDesigner>
        {
            public Container(SpamProtectorControlDesigner owner)
                : base(owner, true)
            {
            }

            /// <summary>
            /// Read only by the refresh button handler, which adds a class attribute to this item.
            /// </summary>
            public System.Web.UI.HtmlControls.HtmlGenericControl CaptchaListItem
            {
                get
                {
                    if (this.captchaListItem == null)
                    {
                        this.captchaListItem = (System.Web.UI.HtmlControls.HtmlGenericControl)this.FindControl(typeof(System.Web.UI.HtmlControls.HtmlGenericControl), "CaptchaListItem", true);
                    }
                    return this.captchaListItem;
                }
            }

            public System.Web.UI.WebControls.IButtonControl CaptchaRefreshButton
            {
                get
                {
                    if (this.captchaRefreshButton == null)
                    {
                        this.captchaRefreshButton = (System.Web.UI.WebControls.IButtonControl)this.FindControl(typeof(System.Web.UI.WebControls.IButtonControl), "CaptchaRefreshButton", true);
                    }
                    return this.captchaRefreshButton;
                }
            }

            /// <summary>
            /// Its ImageUrl is replaced on each pre-render while a protector is attached.
            /// </summary>
            public System.Web.UI.WebControls.Image CaptchaImage
            {
                get
                {
                    if (this.captchaImage == null)
                    {
                        this.captchaImage = (System.Web.UI.WebControls.Image)this.FindControl(typeof(System.Web.UI.WebControls.Image), "CaptchaImage", true);
                    }
                    return this.captchaImage;
                }
            }

            /// <summary>
            /// Looked up under the ID EnableCaptcha, the protector property name, not the name of
            /// this property.
            /// </summary>
            public System.Web.UI.ICheckBoxControl CaptchaEnabled
            {
                get
                {
                    if (this.captchaEnabled == null)
                    {
                        this.captchaEnabled = (System.Web.UI.ICheckBoxControl)this.FindControl(typeof(System.Web.UI.ICheckBoxControl), "EnableCaptcha", true);
                    }
                    return this.captchaEnabled;
                }
            }

            public System.Web.UI.IEditableTextControl CaptchaImageHeight
            {
                get
                {
                    if (this.captchaImageHeight == null)
                    {
                        this.captchaImageHeight = (System.Web.UI.IEditableTextControl)this.FindControl(typeof(System.Web.UI.IEditableTextControl), "CaptchaImageHeight", true);
                    }
                    return this.captchaImageHeight;
                }
            }

            public System.Web.UI.IEditableTextControl CaptchaImageWidth
            {
                get
                {
                    if (this.captchaImageWidth == null)
                    {
                        this.captchaImageWidth = (System.Web.UI.IEditableTextControl)this.FindControl(typeof(System.Web.UI.IEditableTextControl), "CaptchaImageWidth", true);
                    }
                    return this.captchaImageWidth;
                }
            }

            public System.Web.UI.IEditableTextControl CaptchaMaxTimeout
            {
                get
                {
                    if (this.captchaMaxTimeout == null)
                    {
                        this.captchaMaxTimeout = (System.Web.UI.IEditableTextControl)this.FindControl(typeof(System.Web.UI.IEditableTextControl), "CaptchaMaxTimeout", true);
                    }
                    return this.captchaMaxTimeout;
                }
            }

            public System.Web.UI.WebControls.DropDownList CaptchaLength
            {
                get
                {
                    if (this.captchaLength == null)
                    {
                        this.captchaLength = (System.Web.UI.WebControls.DropDownList)this.FindControl(typeof(System.Web.UI.WebControls.DropDownList), "CaptchaLength", true);
                    }
                    return this.captchaLength;
                }
            }

            public System.Web.UI.WebControls.DropDownList CaptchaPossibleChars
            {
                get
                {
                    if (this.captchaPossibleChars == null)
                    {
                        this.captchaPossibleChars = (System.Web.UI.WebControls.DropDownList)this.FindControl(typeof(System.Web.UI.WebControls.DropDownList), "CaptchaPossibleChars", true);
                    }
                    return this.captchaPossibleChars;
                }
            }

            public System.Web.UI.WebControls.DropDownList CaptchaFont
            {
                get
                {
                    if (this.captchaFont == null)
                    {
                        // Looked up under CaptchaFontFamilyName, matching the protector property
                        // the list is filled from.
                        this.captchaFont = (System.Web.UI.WebControls.DropDownList)this.FindControl(typeof(System.Web.UI.WebControls.DropDownList), "CaptchaFontFamilyName", true);
                    }
                    return this.captchaFont;
                }
            }

            public System.Web.UI.WebControls.DropDownList CaptchaFontWarp
            {
                get
                {
                    if (this.captchaFontWarp == null)
                    {
                        this.captchaFontWarp = (System.Web.UI.WebControls.DropDownList)this.FindControl(typeof(System.Web.UI.WebControls.DropDownList), "CaptchaFontWarp", true);
                    }
                    return this.captchaFontWarp;
                }
            }

            public System.Web.UI.WebControls.DropDownList CaptchaBackgroundNoise
            {
                get
                {
                    if (this.captchaBackgroundNoise == null)
                    {
                        this.captchaBackgroundNoise = (System.Web.UI.WebControls.DropDownList)this.FindControl(typeof(System.Web.UI.WebControls.DropDownList), "CaptchaBackgroundNoise", true);
                    }
                    return this.captchaBackgroundNoise;
                }
            }

            public System.Web.UI.WebControls.DropDownList CaptchaLineNoise
            {
                get
                {
                    if (this.captchaLineNoise == null)
                    {
                        this.captchaLineNoise = (System.Web.UI.WebControls.DropDownList)this.FindControl(typeof(System.Web.UI.WebControls.DropDownList), "CaptchaLineNoise", true);
                    }
                    return this.captchaLineNoise;
                }
            }

            /// <summary>
            /// Looked up under EnableAutoDiscovery, the protector property this checkbox mirrors.
            /// </summary>
            public System.Web.UI.ICheckBoxControl AutoBotDiscoveryEnabled
            {
                get
                {
                    if (this.autoBotDiscoveryEnabled == null)
                    {
                        this.autoBotDiscoveryEnabled = (System.Web.UI.ICheckBoxControl)this.FindControl(typeof(System.Web.UI.ICheckBoxControl), "EnableAutoDiscovery", true);
                    }
                    return this.autoBotDiscoveryEnabled;
                }
            }

            public System.Web.UI.ICheckBoxControl MinTimeoutEnabled
            {
                get
                {
                    if (this.minTimeoutEnabled == null)
                    {
                        this.minTimeoutEnabled = (System.Web.UI.ICheckBoxControl)this.FindControl(typeof(System.Web.UI.ICheckBoxControl), "EnableMinTimeout", true);
                    }
                    return this.minTimeoutEnabled;
                }
            }

            public System.Web.UI.IEditableTextControl MinTimeout
            {
                get
                {
                    if (this.minTimeout == null)
                    {
                        this.minTimeout = (System.Web.UI.IEditableTextControl)this.FindControl(typeof(System.Web.UI.IEditableTextControl), "MinTimeout", true);
                    }
                    return this.minTimeout;
                }
            }

            public System.Web.UI.ICheckBoxControl HiddenTextBoxEnabled
            {
                get
                {
                    if (this.hiddenTextBoxEnabled == null)
                    {
                        this.hiddenTextBoxEnabled = (System.Web.UI.ICheckBoxControl)this.FindControl(typeof(System.Web.UI.ICheckBoxControl), "EnableHiddenTextBox", true);
                    }
                    return this.hiddenTextBoxEnabled;
                }
            }

            public System.Web.UI.IEditableTextControl HiddenTextBoxMessage
            {
                get
                {
                    if (this.hiddenTextBoxMessage == null)
                    {
                        // Looked up under HiddenTextBoxLabel, the protector property whose text
                        // this input shows.
                        this.hiddenTextBoxMessage = (System.Web.UI.IEditableTextControl)this.FindControl(typeof(System.Web.UI.IEditableTextControl), "HiddenTextBoxLabel", true);
                    }
                    return this.hiddenTextBoxMessage;
                }
            }

            /// <summary>
            /// Lookup caches for the properties above; null means the control has not been found
            /// yet.
            /// </summary>
            private System.Web.UI.HtmlControls.HtmlGenericControl captchaListItem;
            private System.Web.UI.WebControls.IButtonControl captchaRefreshButton;
            private System.Web.UI.WebControls.Image captchaImage;
            private System.Web.UI.ICheckBoxControl captchaEnabled;
            private System.Web.UI.IEditableTextControl captchaImageHeight;
            private System.Web.UI.IEditableTextControl captchaImageWidth;
            private System.Web.UI.IEditableTextControl captchaMaxTimeout;
            private System.Web.UI.WebControls.DropDownList captchaLength;
            private System.Web.UI.WebControls.DropDownList captchaFont;
            private System.Web.UI.WebControls.DropDownList captchaPossibleChars;
            private System.Web.UI.WebControls.DropDownList captchaFontWarp;
            private System.Web.UI.WebControls.DropDownList captchaBackgroundNoise;
            private System.Web.UI.WebControls.DropDownList captchaLineNoise;

            private System.Web.UI.ICheckBoxControl autoBotDiscoveryEnabled;
            private System.Web.UI.ICheckBoxControl minTimeoutEnabled;
            private System.Web.UI.IEditableTextControl minTimeout;
            private System.Web.UI.ICheckBoxControl hiddenTextBoxEnabled;
            private System.Web.UI.IEditableTextControl hiddenTextBoxMessage;
        }

        /// <summary>
        /// Used when the template file is missing. It adds no controls, so every Container lookup
        /// returns null and CreateChildControls fills none of them.
        /// </summary>
        private class DefaultItemTemplate : System.Web.UI.ITemplate
        {
            public void InstantiateIn(Control container)
            {
            }
        }
        /// <summary>
        /// Set only when a SpamProtector is attached and a real template was loaded. Otherwise it
        /// stays null, and OnPreRender then builds no sample image.
        /// </summary>
        private Telerik.Web.UI.SpamProtection.SpamProtector component;
        private System.ComponentModel.PropertyDescriptorCollection properties;
    }
}
