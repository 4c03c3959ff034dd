namespace Telerik.Framework.Web
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Base of a view: a composite control reached through a command route. Its name is the
    /// command name of the view, and its route is the names of the views it is nested in,
    /// outermost first, followed by its own name. Unless a derived class builds its own children,
    /// it shows the layout template that the configuration's view map gives for its type, where
    /// an additional template chosen by <see cref="AdditionalTemplateKey"/> takes precedence.
    /// </summary>
    /// <typeparam name="T">The type of control the view is shown in.</typeparam>
    public abstract class ViewModeControl<T> : CompositeControl, IViewModeControl
        where T : Control
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the view, which is its command name. Defaults to the name of
        /// the view's type.
        /// </summary>
        [Category("Behavior")]
        public virtual string Name
        {
            get
            {
                string name = (string)this.ViewState["Name"];
                return string.IsNullOrEmpty(name) ? this.GetType().Name : name;
            }
            set
            {
                this.ViewState["Name"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the display title of the view. Defaults to an empty string.
        /// </summary>
        [Category("Appearance"), DefaultValue("")]
        public virtual string Title
        {
            get
            {
                string title = (string)this.ViewState["Title"];
                return title == null ? string.Empty : title;
            }
            set
            {
                this.ViewState["Title"] = value;
            }
        }

        /// <summary>
        /// Gets the route to this view: the names of the enclosing views, outermost first, then
        /// this view's name.
        /// </summary>
        [Browsable(false)]
        public virtual IList<string> Route
        {
            get
            {
                List<string> route = new List<string>();
                for (Control parent = this.Parent; parent != null; parent = parent.Parent)
                {
                    IViewModeControl view = parent as IViewModeControl;
                    if (view != null)
                    {
                        route.Insert(0, view.Name);
                    }
                }

                route.Add(this.Name);
                return route;
            }
        }

        /// <summary>
        /// Gets or sets the query string key of the item parameter of the view.
        /// </summary>
        [Category("Behavior"), DefaultValue("")]
        public virtual string ParameterKey
        {
            get
            {
                string key = (string)this.ViewState["ParameterKey"];
                return key == null ? string.Empty : key;
            }
            set
            {
                this.ViewState["ParameterKey"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the query string key of the parent id of the view.
        /// </summary>
        [Category("Behavior"), DefaultValue("")]
        public virtual string ParentIdKey
        {
            get
            {
                string key = (string)this.ViewState["ParentIdKey"];
                return key == null ? string.Empty : key;
            }
            set
            {
                this.ViewState["ParentIdKey"] = value;
            }
        }

        /// <summary>
        /// Gets the key of the additional template, configured for this view's type, that takes
        /// precedence over the type's layout template. A key such as "list|detail" falls back to
        /// "list". Empty by default, which means the layout template.
        /// </summary>
        protected virtual string AdditionalTemplateKey
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Instantiates the layout template configured for the view's type, if there is one.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();

            ITemplate template = ControlUtils.GetTemplate(null, null, this.GetType(), null, this.GetType(), this.AdditionalTemplateKey);
            if (template != null)
            {
                template.InstantiateIn(this);
            }
        }

        /// <summary>
        /// A child removed while the view rebuilds its children no longer takes part in control
        /// state. Mono's page keeps a removed control registered and hands saved control states
        /// out by registration order, so the control that replaces it would otherwise get the
        /// state of whatever was registered after it.
        /// </summary>
        protected override void RemovedControl(Control control)
        {
            if (this.Page != null && this.Page.RequiresControlState(control))
            {
                this.Page.UnregisterRequiresControlState(control);
            }

            base.RemovedControl(control);
        }

        #endregion
    }
}
