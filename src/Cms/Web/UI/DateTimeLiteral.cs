namespace Telerik.Cms.Web.UI
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Renders converted date time value.
    /// </summary>
    [ToolboxData("<{0}:DateTimeLiteral runat=\"server\"></{0}:DateTimeLiteral>")]
    public class DateTimeLiteral : Control, ITextControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the date format string.
        /// </summary>
        /// <value>The date format string.</value>
        [
        Category("Appearance"),
        DefaultValue(""),
        ]

        public virtual string DateFormatString
        {
            get
            {
                // Stored under the key "DataFormatString", not "DateFormatString". Any code that
                // reads ViewState directly has to use that key.
                object dataFormatString = ViewState["DataFormatString"];
                if (dataFormatString != null)
                {
                    return (string)dataFormatString;
                }
                return String.Empty;
            }

            set
            {
                ViewState["DataFormatString"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the date as text, formatted with <see cref="DateFormatString"/> when it is set.
        /// </summary>
        /// <value>The text.</value>
        [
        Category("Appearance"),
        DefaultValue(""),
        ]

        public virtual string Text
        {
            get
            {
                // MinValue stands for "no date" and renders as empty text.
                if (this.Date == DateTime.MinValue)
                    return string.Empty;

                // Formatting uses the current thread culture. Without a format string, the
                // culture's general date and time pattern is used.
                if (!string.IsNullOrEmpty(DateFormatString))
                    return Date.ToString(DateFormatString);
                else
                    return Date.ToString();
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                    this.Date = DateTime.MinValue;
                else
                    this.Date = DateTime.Parse(value);
            }
        }


        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        [
        Category("Appearance")
        ]
        public virtual DateTime Date
        {
            get
            {
                object date = ViewState["Date"];
                if (date != null)
                {
                    return (DateTime)date;
                }

                return DateTime.MinValue;
            }

            set
            {
                ViewState["Date"] = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Renders the control to the specified HTML writer.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Web.UI.HtmlTextWriter"/> to render the control content to.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(this.Text);
        }

        #endregion
    }
}
