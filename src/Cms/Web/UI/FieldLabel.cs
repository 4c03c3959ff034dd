namespace Telerik.Cms.Web.UI
{
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A &lt;label&gt; for the control named by <see cref="TargetID"/>. Unlike
    /// <see cref="Label"/>, which drops its Text once it has child controls, it renders its
    /// <see cref="Text"/> first and then its child controls (such as a help link).
    /// </summary>
    [ParseChildren(false), PersistChildren(true), DefaultProperty("Text")]
    public class FieldLabel : WebControl
    {
        /// <summary>
        /// Creates a new label.
        /// </summary>
        public FieldLabel()
            : base(HtmlTextWriterTag.Label)
        {
        }

        /// <summary>
        /// Gets or sets the text written inside the label, before the child controls. It is
        /// written as given, not HTML encoded.
        /// </summary>
        [Bindable(true), DefaultValue(""), Localizable(true), Category("Appearance")]
        public string Text
        {
            get
            {
                string text = (string)this.ViewState["Text"];
                return text == null ? string.Empty : text;
            }
            set
            {
                this.ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID of the control the label is for. A server control with that ID in
        /// the label's naming container gives its client ID to the "for" attribute; otherwise the
        /// value is written as given.
        /// </summary>
        [DefaultValue(""), Category("Behavior"), IDReferenceProperty]
        public string TargetID
        {
            get
            {
                string id = (string)this.ViewState["TargetID"];
                return id == null ? string.Empty : id;
            }
            set
            {
                this.ViewState["TargetID"] = value;
            }
        }

        /// <summary>
        /// Adds the "for" attribute when <see cref="TargetID"/> is set.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            string target = this.TargetID;
            if (target.Length > 0)
            {
                Control targetControl = this.NamingContainer != null ? this.NamingContainer.FindControl(target) : null;
                writer.AddAttribute(HtmlTextWriterAttribute.For, targetControl != null ? targetControl.ClientID : target);
            }

            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// Writes <see cref="Text"/>, then the child controls.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(this.Text);
            base.RenderContents(writer);
        }
    }
}
