using Telerik.Cms.Web.UI.SpamProtection.Captcha;
using System.ComponentModel;
using System.Drawing.Design;
using Telerik.Cms.Web.UI.Design;
using Telerik.Framework.Web.Design;

namespace Telerik.Web.UI.SpamProtection
{
    public partial class SpamProtector
    {
        #region AutoBot Discovery

        #region Auto Discovery Technique

        /// <summary>
        /// Value indicating whether the auto bot discovery spam protection method is enabled or not.
        /// </summary>
        [Category("Auto Discovery")]
        [DefaultValue(false)]
        [Description("Value indicating whether the auto bot discovery spam protection method is enabled or not.")]
        public bool EnableAutoDiscovery
        {
            get { return autoBotFind.IsEnabled; }
            set
            {
                // Adds this protector to the validated list only when it is enabled; setting false
                // does not remove it, and repeated true adds duplicates.
                autoBotFind.IsEnabled = value;
                if (value)
                {
                    spamProtectors.Add(autoBotFind);
                }
            }
        }

        /// <summary>
        /// Value indicating whether to enable the hidden textbox auto bot discovery strategy or not.
        /// </summary>
        [Category("Auto Discovery - Hidden TextBox")]
        [DefaultValue(false)]
        [Description("Value indicating whether to enable the hidden textbox auto bot discovery strategy or not.")]
        public bool EnableHiddenTextBox
        {
            get { return autoBotFind.HiddenTextBoxStrat.IsEnabled; }
            set
            {
                // This strategy only takes part when EnableAutoDiscovery is also true, since only
                // then is autoBotFind validated.
                autoBotFind.HiddenTextBoxStrat.IsEnabled = value;
                if (value)
                {
                    // adding the strat automatically if it is enabled
                    this.autoBotFind.AutoBotFindStrats.Add(autoBotFind.HiddenTextBoxStrat);
                }
            }
        }

        /// <summary>
        /// Hidden text box strategy error message.
        /// </summary>
        [Category("Auto Discovery - Hidden TextBox")]
        [DefaultValue("Hidden textbox filled")]
        [Description("Hidden text box strategy error message.")]
        public string HiddenTextBoxMsg
        {
            get { return autoBotFind.HiddenTextBoxStrat.ErrorMessage; }
            set { autoBotFind.HiddenTextBoxStrat.ErrorMessage = value; }
        }

        /// <summary>
        /// Hidden text box strategy label text.
        /// </summary>
        [Category("Auto Discovery - Hidden TextBox")]
        [DefaultValue("Do not fill this textbox.")]
        [Description("Hidden text box strategy label text.")]
        public string HiddenTextBoxLabel
        {
            get { return autoBotFind.HiddenTextBoxStrat.LabelText; }
            set { autoBotFind.HiddenTextBoxStrat.LabelText = value; }
        }

        /// <summary>
        /// Value indicating whether to enable auto bot discovery with 
        /// minimum submission time strategy or not.
        /// </summary>
        [Category("Auto Discovery - Min Submission Time")]
        [DefaultValue(false)]
        [Description("Value indicating whether to enable auto bot discovery with minimum submission time strategy or not.")]
        public bool EnableMinTimeout
        {
            get { return autoBotFind.MinSubmTimeStrat.IsEnabled; }
            set
            {
                // Both this flag and EnableAutoDiscovery must be true. Repeated true values add
                // the strategy more than once.
                autoBotFind.MinSubmTimeStrat.IsEnabled = value;
                if (value)
                {
                    // adding the strat automatically if it is enabled
                    this.autoBotFind.AutoBotFindStrats.Add(autoBotFind.MinSubmTimeStrat);
                }
            }
        }

        /// <summary>
        /// Minimum submission timeout strategy error message.
        /// </summary>
        [Category("Auto Discovery - Min Submission Time")]
        [DefaultValue("Submission too fast.")]
        [Description("Minimum submission timeout strategy error message.")]
        public string MinTimeoutMsg
        {
            get { return autoBotFind.MinSubmTimeStrat.ErrorMessage; }
            set { autoBotFind.MinSubmTimeStrat.ErrorMessage = value; }
        }

        /// <summary>
        /// Minimum number of seconds the form must be displayed before it is 
        /// valid. If you're too fast, you must be a robot.
        /// </summary>
        [Category("Auto Discovery - Min Submission Time")]
        [Description("Minimum number of seconds the form must be displayed before it is valid. If you're too fast, you must be a robot.")]
        public int MinTimeout
        {
            // Given in seconds. For example, 5 fails a submission posted 3 seconds after the
            // render time restored from control state.
            get { return autoBotFind.MinSubmTimeStrat.MinTimeout; }
            set { autoBotFind.MinSubmTimeStrat.MinTimeout = value; }
        }

        #endregion
        #endregion
    }
}
