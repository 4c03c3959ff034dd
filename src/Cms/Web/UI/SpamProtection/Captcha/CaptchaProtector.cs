namespace Telerik.Cms.Web.UI.SpamProtection.Captcha
{
    using System;
    using System.Web;
    using System.Web.Caching;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Framework.Web;
    using Telerik.Web.UI.SpamProtection;

    /// <summary>
    /// Protects a form with a CAPTCHA: it shows a picture of a random text and accepts the post
    /// only when the text box holds that text. The picture is cached under its id and served by
    /// CaptchaImage.axd.
    /// </summary>
    public class CaptchaProtector : ISpamProtector
    {
        #region Fields

        private const string ImageID = "CaptchaImage";
        private const string TextBoxID = "CaptchaTextBox";
        private const string LabelID = "CaptchaTextBoxLabel";
        private const string ImageUrlFormat = "CaptchaImage.axd?guid={0}";

        private CaptchaImage captchaImage;
        private ITemplate template;
        private string prevGuid;
        private string postData;
        private int maxTimeout;
        private bool isValid;
        private bool isEnabled;
        private string errorMessage;
        private string expirationErrorMessage;
        private string invalidInputErrorMessage;
        private string textBoxCssClass;
        private short textBoxTabIndex;
        private string textBoxAccessKey;
        private string textBoxLabel;
        private string textBoxLabelCssClass;
        private Image image;
        private TextBox textBox;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptchaProtector"/> class.
        /// </summary>
        public CaptchaProtector()
        {
            this.captchaImage = new CaptchaImage();
            this.maxTimeout = 20;
            this.isValid = true;
            this.expirationErrorMessage = "CAPTCHA session expired";
            this.invalidInputErrorMessage = "CAPTCHA invalid input";
            this.textBoxLabel = "Type the code shown";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets the layout the protector instantiates in AddChildControls. It must contain an
        /// Image "CaptchaImage" and a TextBox "CaptchaTextBox", and may contain a Label
        /// "CaptchaTextBoxLabel".
        /// </summary>
        public ITemplate Template
        {
            set { this.template = value; }
        }

        /// <summary>
        /// Gets the current challenge, which also carries the image settings for the next one.
        /// </summary>
        public CaptchaImage CaptchaImage
        {
            get { return this.captchaImage; }
        }

        /// <summary>
        /// Sets the id of the challenge shown on the previous request; the answer is checked
        /// against it.
        /// </summary>
        public string PrevGuid
        {
            set { this.prevGuid = value; }
        }

        /// <summary>
        /// Gets or sets the number of minutes a challenge stays cached and valid; 0 sets no limit.
        /// </summary>
        public int MaxTimeout
        {
            get { return this.maxTimeout; }
            set { this.maxTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the CSS class of the text box.
        /// </summary>
        public string TextBoxCssClass
        {
            get { return this.textBoxCssClass; }
            set { this.textBoxCssClass = value; }
        }

        /// <summary>
        /// Gets or sets the message given when the challenge is no longer cached.
        /// </summary>
        public string ExpirationErrorMessage
        {
            get { return this.expirationErrorMessage; }
            set { this.expirationErrorMessage = value; }
        }

        /// <summary>
        /// Gets or sets the message given when the answer does not match the text.
        /// </summary>
        public string InvalidInputErrorMessage
        {
            get { return this.invalidInputErrorMessage; }
            set { this.invalidInputErrorMessage = value; }
        }

        /// <summary>
        /// Gets or sets the tab index of the text box.
        /// </summary>
        public short TextBoxTabIndex
        {
            get { return this.textBoxTabIndex; }
            set { this.textBoxTabIndex = value; }
        }

        /// <summary>
        /// Gets or sets the access key of the text box.
        /// </summary>
        public string TextBoxAccessKey
        {
            get { return this.textBoxAccessKey; }
            set { this.textBoxAccessKey = value; }
        }

        /// <summary>
        /// Gets or sets the text of the text box label.
        /// </summary>
        public string TextBoxLabel
        {
            get { return this.textBoxLabel; }
            set { this.textBoxLabel = value; }
        }

        /// <summary>
        /// Gets or sets the CSS class of the text box label.
        /// </summary>
        public string TextBoxLabelCssClass
        {
            get { return this.textBoxLabelCssClass; }
            set { this.textBoxLabelCssClass = value; }
        }

        #endregion

        #region ISpamProtector Members

        /// <summary>
        /// Gets whether the last checked answer was right.
        /// </summary>
        public bool IsValid
        {
            get { return this.isValid; }
        }

        /// <summary>
        /// Gets or sets the message of the last failed check.
        /// </summary>
        public string ErrorMessage
        {
            get { return this.errorMessage; }
            set { this.errorMessage = value; }
        }

        /// <summary>
        /// Gets or sets whether the CAPTCHA is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        /// <summary>
        /// Instantiates the template into the container and applies the image, text box and
        /// label settings to its controls.
        /// </summary>
        public void AddChildControls(Control container)
        {
            if (this.template != null)
            {
                this.template.InstantiateIn(container);
            }

            this.image = CaptchaProtector.Find<Image>(container, CaptchaProtector.ImageID);
            if (this.image == null)
            {
                throw new TemplateException(null, typeof(Image).FullName, CaptchaProtector.ImageID);
            }

            this.textBox = CaptchaProtector.Find<TextBox>(container, CaptchaProtector.TextBoxID);
            if (this.textBox == null)
            {
                throw new TemplateException(null, typeof(TextBox).FullName, CaptchaProtector.TextBoxID);
            }

            this.image.ImageUrl = string.Format(CaptchaProtector.ImageUrlFormat, this.captchaImage.UniqueId);
            this.image.AlternateText = this.captchaImage.ImageAlternativeText;
            if (!string.IsNullOrEmpty(this.captchaImage.ImageCssClass))
            {
                this.image.CssClass = this.captchaImage.ImageCssClass;
            }

            if (!string.IsNullOrEmpty(this.textBoxCssClass))
            {
                this.textBox.CssClass = this.textBoxCssClass;
            }
            if (this.textBoxTabIndex != 0)
            {
                this.textBox.TabIndex = this.textBoxTabIndex;
            }
            if (!string.IsNullOrEmpty(this.textBoxAccessKey))
            {
                this.textBox.AccessKey = this.textBoxAccessKey;
            }

            Label label = CaptchaProtector.Find<Label>(container, CaptchaProtector.LabelID);
            if (label != null)
            {
                label.Text = this.textBoxLabel;
                if (!string.IsNullOrEmpty(this.textBoxLabelCssClass))
                {
                    label.CssClass = this.textBoxLabelCssClass;
                }
            }
        }

        /// <summary>
        /// Reads the posted answer from the text box.
        /// </summary>
        public void LoadPostBackData(Control container)
        {
            TextBox answer = CaptchaProtector.Find<TextBox>(container, CaptchaProtector.TextBoxID);
            if (answer != null)
            {
                this.postData = answer.Text;
            }
        }

        /// <summary>
        /// Checks the answer against the cached challenge of PrevGuid. A missing challenge has
        /// expired; a right answer (case-insensitive) is valid and uses the challenge up.
        /// </summary>
        public void ValidatePostBackData()
        {
            CaptchaImage previous = string.IsNullOrEmpty(this.prevGuid) ? null : HttpRuntime.Cache.Get(this.prevGuid) as CaptchaImage;
            if (previous == null)
            {
                this.isValid = false;
                this.errorMessage = this.expirationErrorMessage;
            }
            else if (!string.Equals(previous.Text, this.postData, StringComparison.OrdinalIgnoreCase))
            {
                this.isValid = false;
                this.errorMessage = this.invalidInputErrorMessage;
            }
            else
            {
                this.isValid = true;
                HttpRuntime.Cache.Remove(this.prevGuid);
            }
        }

        /// <summary>
        /// Empties the text box, because the next render shows a new image.
        /// </summary>
        public void PreRenderHandler()
        {
            if (this.textBox != null)
            {
                this.textBox.Text = string.Empty;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Makes a new challenge with the current settings, caches it under its id for MaxTimeout
        /// minutes (no limit for 0) and points the image at it.
        /// </summary>
        public void GenerateNewCaptcha()
        {
            if (!this.isEnabled)
            {
                return;
            }

            CaptchaImage settings = this.captchaImage;
            CaptchaImage next = new CaptchaImage();
            next.Width = settings.Width;
            next.Height = settings.Height;
            next.TextLength = settings.TextLength;
            next.TextChars = settings.TextChars;
            next.Font = settings.Font;
            next.FontWarp = settings.FontWarp;
            next.BackgroundNoise = settings.BackgroundNoise;
            next.LineNoise = settings.LineNoise;
            next.ImageAlternativeText = settings.ImageAlternativeText;
            next.ImageCssClass = settings.ImageCssClass;
            this.captchaImage = next;

            DateTime expiration = this.maxTimeout > 0 ? DateTime.Now.AddMinutes(this.maxTimeout) : Cache.NoAbsoluteExpiration;
            HttpRuntime.Cache.Insert(next.UniqueId, next, null, expiration, Cache.NoSlidingExpiration);

            if (this.image != null)
            {
                this.image.ImageUrl = string.Format(CaptchaProtector.ImageUrlFormat, next.UniqueId);
            }
        }

        /// <summary>
        /// Finds a control of the layout by type and ID anywhere under the container, which need
        /// not sit in a page yet.
        /// </summary>
        private static T Find<T>(Control container, string id) where T : Control
        {
            return ControlUtils.FindControls<T>(container).Find(c => c.ID == id);
        }

        #endregion

        #region Nested types

        /// <summary>
        /// The built-in layout, the same controls as the embedded CaptchaProtector.ascx: the
        /// image, the label and the text box.
        /// </summary>
        public class DefaultTemplate : ITemplate
        {
            /// <summary>
            /// Adds the image, the label and the text box to the container.
            /// </summary>
            public void InstantiateIn(Control container)
            {
                Image image = new Image();
                image.ID = CaptchaProtector.ImageID;

                Label label = new Label();
                label.ID = CaptchaProtector.LabelID;
                label.AssociatedControlID = CaptchaProtector.TextBoxID;

                TextBox textBox = new TextBox();
                textBox.ID = CaptchaProtector.TextBoxID;

                container.Controls.Add(image);
                container.Controls.Add(label);
                container.Controls.Add(textBox);
            }
        }

        #endregion
    }
}
