namespace Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery
{
    using System.Collections.Generic;
    using System.Web.UI;
    using Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery.Strategies;
    using Telerik.Web.UI.SpamProtection;

    /// <summary>
    /// Finds bots with the strategies in <see cref="AutoBotFindStrats"/>, run in order; the first
    /// strategy that fails makes the post invalid with that strategy's message.
    /// </summary>
    public class AutoBotDiscoveryProtector : ISpamProtector
    {
        #region Fields

        private readonly HiddenTextBox hiddenTextBoxStrat;
        private readonly MinimumSubmissionTime minSubmTimeStrat;
        private readonly List<IAutoBotDiscoveryStrategy> autoBotFindStrats;
        private bool isValid;
        private bool isEnabled;
        private string errorMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoBotDiscoveryProtector"/> class with no
        /// strategy enabled.
        /// </summary>
        public AutoBotDiscoveryProtector()
        {
            this.hiddenTextBoxStrat = new HiddenTextBox();
            this.minSubmTimeStrat = new MinimumSubmissionTime();
            this.autoBotFindStrats = new List<IAutoBotDiscoveryStrategy>();
            this.isValid = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the hidden text box strategy.
        /// </summary>
        public HiddenTextBox HiddenTextBoxStrat
        {
            get { return this.hiddenTextBoxStrat; }
        }

        /// <summary>
        /// Gets the minimum submission time strategy.
        /// </summary>
        public MinimumSubmissionTime MinSubmTimeStrat
        {
            get { return this.minSubmTimeStrat; }
        }

        /// <summary>
        /// Gets the strategies that are run, in the order they are run.
        /// </summary>
        public List<IAutoBotDiscoveryStrategy> AutoBotFindStrats
        {
            get { return this.autoBotFindStrats; }
        }

        #endregion

        #region ISpamProtector Members

        /// <summary>
        /// Gets whether every strategy passed the last check.
        /// </summary>
        public bool IsValid
        {
            get { return this.isValid; }
        }

        /// <summary>
        /// Gets or sets the message of the strategy that failed the last check.
        /// </summary>
        public string ErrorMessage
        {
            get { return this.errorMessage; }
            set { this.errorMessage = value; }
        }

        /// <summary>
        /// Gets or sets whether auto bot discovery is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        /// <summary>
        /// Lets each strategy add its controls to the container.
        /// </summary>
        public void AddChildControls(Control container)
        {
            foreach (IAutoBotDiscoveryStrategy strategy in this.autoBotFindStrats)
            {
                strategy.AddChildControls(container);
            }
        }

        /// <summary>
        /// Lets each strategy read the post from the container.
        /// </summary>
        public void LoadPostBackData(Control container)
        {
            foreach (IAutoBotDiscoveryStrategy strategy in this.autoBotFindStrats)
            {
                strategy.LoadPostBackData(container);
            }
        }

        /// <summary>
        /// Checks the strategies in order and stops at the first one that fails.
        /// </summary>
        public void ValidatePostBackData()
        {
            foreach (IAutoBotDiscoveryStrategy strategy in this.autoBotFindStrats)
            {
                strategy.ValidatePostBackData();
                if (!strategy.IsValid)
                {
                    this.isValid = false;
                    this.errorMessage = strategy.ErrorMessage;
                    return;
                }
            }
            this.isValid = true;
        }

        /// <summary>
        /// Lets each strategy prepare the render.
        /// </summary>
        public void PreRenderHandler()
        {
            foreach (IAutoBotDiscoveryStrategy strategy in this.autoBotFindStrats)
            {
                strategy.PreRenderHandler();
            }
        }

        #endregion
    }
}
