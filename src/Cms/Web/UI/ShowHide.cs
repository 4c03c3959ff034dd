/*
 * Switches between two template placeholders, showHolder and hideHolder, through two template
 * buttons, and raises Show or Hide after each switch. The template comes from TemplatePath unless
 * one is set, and it is instantiated into a ShowHideContainer, which finds the placeholders and
 * buttons by ID and caches them. The Visible property reads and sets the same placeholder state
 * and first makes sure the child controls exist.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telerik.Framework.Web;

namespace Telerik.Cms.Web.UI
{
    public class ShowHide : CompositeControl
    {
        /// <summary>
        /// Keys that identify the two events in the Events list; one key object is shared by all
        /// instances.
        /// </summary>
        public static Object EventShowKey = new object();
        public static Object EventHideKey = new object();

        /// <summary>
        /// Instantiates nothing; it is passed as the type argument of the template lookup.
        /// </summary>
        protected class DefaultTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            {
            }
        }

        /// <summary>
        /// Finds the template's parts by ID on first access and keeps them in fields, so later
        /// reads skip the search.
        /// </summary>
        protected class ShowHideContainer : GenericContainer<ShowHide>
        {
            private PlaceHolder showHolder;
            private PlaceHolder hideHolder;
            private IButtonControl showLink;
            private IButtonControl hideLink;

            public ShowHideContainer(ShowHide owner)
                : base(owner)
            {
            }

            public PlaceHolder ShowHolder
            {
                get
                {
                    if (showHolder == null)
                        showHolder = FindRequiredControl<PlaceHolder>("showHolder");
                    return showHolder;
                }
            }

            public PlaceHolder HideHolder
            {
                get
                {
                    if (hideHolder == null)
                        hideHolder = FindRequiredControl<PlaceHolder>("hideHolder");
                    return hideHolder;
                }
            }

            public IButtonControl ShowLink
            {
                get
                {
                    if (this.showLink == null)
                    {
                        this.showLink = (IButtonControl)this.FindControl(typeof(IButtonControl), "showLink", true);
                    }
                    return this.showLink;
                }
            }

            public IButtonControl HideLink
            {
                get
                {
                    if (this.hideLink == null)
                    {
                        this.hideLink = (IButtonControl)this.FindControl(typeof(IButtonControl), "hideLink", true);
                    }
                    return this.hideLink;
                }
            }

            
        }

        private ITemplate controlTemplate;
        private ShowHideContainer container;
        private object commandArgument;
        private string commandName;

        /// <summary>
        /// Declared without override, so it hides the inherited Visible, and code that holds this
        /// control as a Control reaches the base property instead. It reads true exactly when
        /// hideHolder is visible, and the setter keeps exactly one of the two placeholders visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                EnsureChildControls();
                if (this.container.HideHolder.Visible)
                    return true;
                else
                    return false;
            }
            set
            {
                EnsureChildControls();
                if (value)
                {
                    this.container.HideHolder.Visible = true;
                    this.container.ShowHolder.Visible = false;
                    
                }
                else
                {
                    this.container.HideHolder.Visible = false;
                    this.container.ShowHolder.Visible = true;
                }
            }
        }

        /// <summary>
        /// Kept only in a field, not in view state, so it must be set on every request; both values
        /// are copied into the Show and Hide event arguments.
        /// </summary>
        public object CommandArgument
        {
            get { return this.commandArgument; }
            set { this.commandArgument = value; }
        }

        public string CommandName
        {
            get { return this.commandName; }
            set { this.commandName = value; }
        }

        /// <summary>
        /// Stored in view state; when nothing is stored, the built-in template path is returned.
        /// </summary>
        public string TemplatePath
        {
            get
            {
                object value = ViewState["TemplatePath"];
                if (value == null)
                {
                    return "~/Sitefinity/Admin/ControlTemplates/Common/ShowHide.ascx";
                }
                else
                {
                    return (string)value;
                }
            }
            set
            {
                ViewState["TemplatePath"] = value;
            }
        }

        public ITemplate ControlTemplate
        {
            get
            {
                if (this.controlTemplate == null)
                {
                    // With no template set, the template for TemplatePath is looked up again (in
                    // the application cache) on each get; it is not stored in controlTemplate.
                    return ControlUtils.GetTemplate<DefaultTemplate>(this.TemplatePath);
                }

                return this.controlTemplate;
            }
        }


        /// <summary>
        /// The template must contain controls with IDs showLink and hideLink that implement
        /// IButtonControl; if either is not found, the subscription fails with a null reference.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.container = new ShowHideContainer(this);
            this.ControlTemplate.InstantiateIn(container);
            
            this.container.ShowLink.Command += new CommandEventHandler(this.ShowLink_Command);
            this.container.HideLink.Command += new CommandEventHandler(this.HideLink_Command);
            
            Controls.Add(this.container);
        }

        /// <summary>
        /// Switches to the state in which Visible reads true, then raises Hide with this control's
        /// CommandName and CommandArgument rather than the clicked button's.
        /// </summary>
        void HideLink_Command(object sender, CommandEventArgs e)
        {
            this.container.HideHolder.Visible = true;
            this.container.ShowHolder.Visible = false;
            
            OnHide(new CommandEventArgs(CommandName, CommandArgument));
        }

        /// <summary>
        /// Switches to the state in which Visible reads false, then raises Show with this control's
        /// command values.
        /// </summary>
        void ShowLink_Command(object sender, CommandEventArgs e)
        {
            this.container.HideHolder.Visible = false;
            this.container.ShowHolder.Visible = true;
            
            OnShow(new CommandEventArgs(CommandName, CommandArgument));            
        }

        /// <summary>
        /// Looks up the delegate stored under EventShowKey; it is null when nobody has subscribed,
        /// and then nothing is raised.
        /// </summary>
        protected void OnShow(CommandEventArgs e)
        {
            CommandEventHandler handler = (CommandEventHandler)Events[EventShowKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected void OnHide(CommandEventArgs e)
        {
            CommandEventHandler handler = (CommandEventHandler)Events[EventHideKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }

         /// <summary>
         /// Handlers are kept in the Events list under the static key, which OnShow reads.
         /// </summary>
         public event CommandEventHandler Show
        {
            add
            {
                this.Events.AddHandler(ShowHide.EventShowKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(ShowHide.EventShowKey, value);
            }
        }

         public event CommandEventHandler Hide
         {
             add
             {
                 this.Events.AddHandler(ShowHide.EventHideKey, value);
             }
             remove
             {
                 this.Events.RemoveHandler(ShowHide.EventHideKey, value);
             }
         }


    }

  }
