using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;

using Telerik.Cms.Web.UI.Resources;

namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// Displays feedback messages
	/// </summary>
    [ToolboxData("<{0}:MessageControl runat=\"server\"></{0}:MessageControl>")]
    public class MessageControl : CompositeControl
    {
        private ITemplate itemTemplate = null;
        private string itemTemplatePath;
        private Container container = null;
        private MessageMode mode;

        /// <summary>
        /// Success or error message
        /// </summary>
        public MessageMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Gets or sets Message Text
        /// </summary>
        public string Message
        {
            get
            {
                // Message is read through the template's control, so any access first builds the
                // children; setting it before the template is assigned locks in the template file
                // or the default one.
                this.EnsureChildControls();
                return this.container.Message.Text;
            }
            set
            {
                this.EnsureChildControls();
                this.container.Message.Text = value;
            }
        }

        /// <summary>
        /// Item path
        /// </summary>
        public string ItemTemplatePath
        {
            get { return this.itemTemplatePath; }
            set { this.itemTemplatePath = value; }
        }

        /// <summary>
        /// Template for the message item
        /// </summary>
        [DefaultValue(null)]
        [TemplateContainer(typeof(MessageControl), BindingDirection.TwoWay)]
        [PersistenceModeAttribute(PersistenceMode.InnerProperty), Browsable(false)]
        public ITemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { this.itemTemplate = value; }
        }

        /// <summary>
        /// Controls collection
        /// </summary>
        public ControlCollection AdditionalControls
        {
            get
            {
                EnsureChildControls();
                // ControlsHolder is optional in the template; the default template has none, so
                // this accessor throws unless a custom template supplies a PlaceHolder with the ID
                // "controlsHolder".
                if (container.ControlsHolder == null)
                {
                    throw new HttpException(String.Format(Messages.RequiredControlNotFound, this.GetType().FullName,
                        typeof(PlaceHolder).FullName, "controlsHolder"));
                }
                else
                {
                    return container.ControlsHolder.Controls;
                }
            }
        }

        /// <summary>
        /// Render as div
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>
        /// Adds the mode's CSS class and background style when no CssClass is set.
        /// </summary>
        /// <param name="writer"></param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // The mode-specific class and background are used only when no CssClass is set; an
            // explicit CssClass replaces both.
            if (String.IsNullOrEmpty(this.CssClass))
            {
                switch (Mode)
                {
                    case MessageMode.Success:
                        writer.AddAttribute(HtmlTextWriterAttribute.Class, "success");
                        writer.AddAttribute(HtmlTextWriterAttribute.Style, "background: #334321");
                        break;
                    case MessageMode.Error:
                        writer.AddAttribute(HtmlTextWriterAttribute.Class, "error");
                        writer.AddAttribute(HtmlTextWriterAttribute.Style, "background: #770000");
                        break;
                }
            }
        }       

        /// <summary>
        /// Make it active
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // Visibility is reset on every load, and PreRender hides the control again when the
            // message is empty. The control therefore shows only on requests that set a message.
            this.Visible = true;
        }

        /// <summary>
        /// Create child control
        /// </summary>
        protected override void CreateChildControls()
        {
            container = new Container(this);
            // View state is disabled for the container, so the message text does not persist
            // across postbacks and must be set on each request.
            container.EnableViewState = false;
            // if template is null
            if (itemTemplate == null)
            {
                // web app 
                if (this.Page != null)
                {
                    // try to get it from the path
                    if (System.IO.File.Exists(this.Page.MapPath(this.ItemTemplatePath)))
                    {
                        // instantiate if from that path
                        itemTemplate = this.Page.LoadTemplate(this.ItemTemplatePath);
                    }
                    else
                    {
                        // default
                        itemTemplate = new DefaultTemplate();
                    }
                }
                else
                {
                    itemTemplate = new DefaultTemplate();
                }
            }
            this.itemTemplate.InstantiateIn(container);
            this.Controls.Add(container);
        }

        /// <summary>
        /// Register scrips
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // if the message is empty
            if (string.IsNullOrEmpty(Message))
                Visible = false;
            
            Page.ClientScript.RegisterClientScriptResource(this.GetType(), "Telerik.Cms.Web.UI.Resources.Library.sitefinity.js");
            Page.ClientScript.RegisterClientScriptResource(this.GetType(), "Telerik.Cms.Web.UI.Resources.Library.colorLibrary.js");
            Page.ClientScript.RegisterClientScriptResource(this.GetType(), "Telerik.Cms.Web.UI.Resources.fadeFromYellow.js");

            
            // The fade script is registered under the control's type and the key "FadeMessage", so only
            // the first visible message control on a page fades, with its ClientID and mode colours.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("FadeMessage") && Visible)
            {
                string colors = string.Empty;
                // Colours are written as three RGB numbers straight into the FadeFromYellow call,
                // for example FadeFromYellow('id', 132, 172, 87) for success.
                switch (mode)
                {
                    case MessageMode.Success:
                        colors = "132, 172, 87"; // green
                        break;
                    case MessageMode.Error:
                        colors = "255, 0, 0"; // red
                        break;
                }

                Page.ClientScript.RegisterClientScriptBlock(GetType(), "FadeMessage", @"
if (window.attachEvent)
	window.attachEvent('onload', fade);
else if (window.addEventListener)
	window.addEventListener('load', fade, false);
else
	window.onload = fade;

									  
function fade()
{
	setTimeout(""FadeFromYellow('" + ClientID + "', " + colors + @")"", 750);
}", true);
            }
        }

        /// <summary>
        /// Default message item template
        /// </summary>
        private class DefaultTemplate : ITemplate
        {
            /// <summary>
            /// Instantiate in
            /// </summary>
            /// <param name="container"></param>
            public void InstantiateIn(Control container)
            {
                Label message = new Label();
                message.ID = "messageText";
                container.Controls.Add(message);
            }
        }

        /// <summary>
        /// Message item container
        /// </summary>
        private class Container : GenericContainer<MessageControl>
        {      
            public Container(MessageControl owner) : base(owner) { }

            /// <summary>
            /// Message text control
            /// </summary>
            private ITextControl message;
            public ITextControl Message
            {
                get
                {
                    if (message == null)
                    {
                        // The template must contain an ITextControl with the ID "messageText"; if
                        // none is found this returns null, and Message access then throws.
                        message = (ITextControl)FindControl(typeof(ITextControl), "messageText", true);
                    }
                    return message;
                }
            }

            /// <summary>
            /// Controls holder
            /// </summary>
            private PlaceHolder controlsHolder;
            public PlaceHolder ControlsHolder
            {
                get
                {
                    if (controlsHolder == null)
                    {
                        controlsHolder = FindOptionalControl<PlaceHolder>("controlsHolder");
                    }
                    return controlsHolder;
                }
            }
        }

    }

    /// <summary>
    /// Provides a message that a control can pass as an argument to another control
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        private string message;
        private Exception innerException;
        private MessageMode mode;

        /// <summary>
        /// Constructor with exception
        /// </summary>
        public MessageEventArgs(Exception innerException)
            : this(innerException.Message, innerException, MessageMode.Error) { }

        /// <summary>
        /// Constructor with message and mode
        /// </summary>
        /// <param name="message"></param>
        /// <param name="mode"></param>
        public MessageEventArgs(string message, MessageMode mode)
            : this(message, null, mode) { }

        /// <summary>
        /// Constructor
        /// </summary>
        public MessageEventArgs( string message, Exception innerException, MessageMode mode)
        {
            this.message = message;
            this.innerException = innerException;
            this.mode = mode;
        }

        /// <summary>
        /// Message Text
        /// </summary>
        public string Message
        {
            get { return this.message; }
        }

        /// <summary>
        /// Mode (error, success)
        /// </summary>
        public MessageMode Mode
        {
            get { return this.mode; }
        }

        /// <summary>
        /// Exception if any
        /// </summary>
        public Exception InnerException
        {
            get { return this.innerException; }
        }
    }
}
