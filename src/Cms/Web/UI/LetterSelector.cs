using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// Displays a A-Z list for letters selection
	/// </summary>
    [ParseChildren(true)]
    public class LetterSelector : CompositeControl
    {
        /// <summary>
        /// A-Z letter list
        /// </summary>
        private string[] _letters;

        /// <summary>
        /// Click event
        /// </summary>
        public event ButtonEventHandler OnLetterClick;

        /// <summary>
        /// Letters to diplayed
        /// </summary>
        public string[] Letters
        {
            get { return this._letters; }
            set { this._letters = value; }
        }

        /// <summary>
        /// Render as div
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>
        /// Crreate buttons for each letter in the list
        /// </summary>
        protected override void CreateChildControls()
        {
            // With no letters set, no buttons are created and only the empty div is rendered.
            if (_letters != null)
            {
                LinkButton lb;
                // Letters is not kept in view state, so it must be assigned again on postback
                // before child controls are built, or the clicked button cannot raise its event.
                foreach (string letter in _letters)
                {
                    lb = new LinkButton();
                    lb.CommandName = letter.Trim();
                    lb.CommandArgument = letter.Trim();
                    lb.Click += new EventHandler(LetterButton_Click);
                    lb.Text = letter.Trim();
                    Controls.Add(lb);
                    Controls.Add(new LiteralControl("&nbsp;"));
                }

            }

        }

        /// <summary>
        /// Bubble click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LetterButton_Click(object sender, EventArgs e)
        {
            if (OnLetterClick != null)
                OnLetterClick(this, ((LinkButton)sender).Text.Trim());
        }

    }
}
