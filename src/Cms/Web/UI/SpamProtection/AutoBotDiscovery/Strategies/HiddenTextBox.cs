/*
 * Honeypot check that people should not trip: it adds a label and text box that are both hidden
 * with display:none. After a postback it reads whatever was typed into the box, and validation
 * fails if the box is not empty. The calls must run in the order AddChildControls,
 * LoadPostBackData, ValidatePostBackData, because the last one only judges the text captured by
 * the second.
 */
namespace Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery.Strategies
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Web.UI.SpamProtection;
    using Telerik.Cms.Web.UI.SpamProtection.AutoBotDiscovery;

    public class HiddenTextBox : IAutoBotDiscoveryStrategy, ISpamProtector
    {
        private bool isValid;
        private bool isEnabled;
        private string errorMessage;
        private string postData;
        private string labelText;

        #region Properties

        public bool IsValid
        {
            get { return isValid; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public string LabelText
        {
            get { return labelText; }
            set { labelText = value; }
        }

        #endregion

        public HiddenTextBox()
        {
            // The check starts out valid, so it passes if ValidatePostBackData never runs.
            isValid = true;
            errorMessage = "Hidden textbox filled";
        }

        public void AddChildControls(Control container)
        {
            TextBox textBox = new TextBox();
            textBox.ID = "HiddenTextBox";
            // The inline style hides the box from people, but it still posts back with the form.
            textBox.Style[HtmlTextWriterStyle.Display] = "none";

            Label label = new Label();
            label.ID = "HiddenLabel";
            label.AssociatedControlID = textBox.ID;
            label.Text = labelText;
            label.Style[HtmlTextWriterStyle.Display] = "none";

            container.Controls.Add(label);
            container.Controls.Add(textBox);
        }

        public void LoadPostBackData(System.Web.UI.Control container)
        {
            // The control is found by the ID set in AddChildControls. If it is missing, postData
            // keeps its earlier value, which is null at first, and that passes validation.
            TextBox textBox = container.FindControl("HiddenTextBox") as TextBox;

            if (textBox != null)
            {
                postData = textBox.Text;
            }
        }

        public void ValidatePostBackData()
        {
            // A null or empty value is valid. Any text at all, even a single space, marks the
            // submission as failing.
            isValid = String.IsNullOrEmpty(postData);
        }

        public void PreRenderHandler() { }
    }
}
