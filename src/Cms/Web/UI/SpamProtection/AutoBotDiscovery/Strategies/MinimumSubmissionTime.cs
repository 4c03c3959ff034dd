namespace Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery.Strategies
{
    using System;
    using System.Web.UI;
    using Telerik.Web.UI.SpamProtection;
    using Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery;

    /// <summary>
    /// Minimum submission time: a person needs some seconds to fill in a form, so a post that
    /// comes sooner after the form was first rendered marks the submission as a bot.
    /// </summary>
    public class MinimumSubmissionTime : IAutoBotDiscoveryStrategy, ISpamProtector
    {
        #region Fields

        private bool isValid;
        private bool isEnabled;
        private string errorMessage;
        private int minTimeout;
        private DateTime renderedAt;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MinimumSubmissionTime"/> class.
        /// </summary>
        public MinimumSubmissionTime()
        {
            this.isValid = true;
            this.errorMessage = "Submission too fast.";
            this.minTimeout = 5;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets whether the last checked post came late enough.
        /// </summary>
        public bool IsValid
        {
            get { return this.isValid; }
        }

        /// <summary>
        /// Gets or sets the message given for a post that came too soon.
        /// </summary>
        public string ErrorMessage
        {
            get { return this.errorMessage; }
            set { this.errorMessage = value; }
        }

        /// <summary>
        /// Gets or sets whether the strategy is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the number of seconds that must pass between the first render of the form
        /// and its post.
        /// </summary>
        public int MinTimeout
        {
            get { return this.minTimeout; }
            set { this.minTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the time (UTC) the form was first rendered; the owner keeps it in control
        /// state.
        /// </summary>
        public DateTime RenderedAt
        {
            get { return this.renderedAt; }
            set { this.renderedAt = value; }
        }

        #endregion

        #region ISpamProtector Members

        /// <summary>
        /// Adds nothing: the strategy needs no controls.
        /// </summary>
        public void AddChildControls(Control container)
        {
        }

        /// <summary>
        /// Reads nothing: the render time comes back through control state.
        /// </summary>
        public void LoadPostBackData(Control container)
        {
        }

        /// <summary>
        /// Fails when no render time came back or fewer than MinTimeout seconds have passed
        /// since it.
        /// </summary>
        public void ValidatePostBackData()
        {
            this.isValid = this.renderedAt != DateTime.MinValue
                && (DateTime.UtcNow - this.renderedAt).TotalSeconds >= this.minTimeout;
        }

        /// <summary>
        /// Stamps the render time when the form is rendered for the first time; postbacks keep
        /// the time restored from control state.
        /// </summary>
        public void PreRenderHandler()
        {
            if (this.renderedAt == DateTime.MinValue)
            {
                this.renderedAt = DateTime.UtcNow;
            }
        }

        #endregion
    }
}
