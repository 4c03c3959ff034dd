/*
 * Builds an admin breadcrumb from command items added through AddBreadcrumbNode, skipping items
 * whose command name is already present or whose title is empty, and rebuilding child controls
 * after each accepted addition. CreateChildControls discards the layout container, instantiates
 * the layout template into a new one, and binds its "commandsList" repeater to the collected
 * items. The item-bound handler counts bound rows against the item total, so every node but the
 * last gets a URL, while the last gets no URL and takes CurrentItemCssClass. The template is
 * resolved through ControlUtils from LayoutTemplatePath, or from the embedded template name when
 * that path is empty.
 */
namespace Telerik.Cms.Web.UI.Backend
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Framework.Web;

    public class BackendBreadcrumb : CompositeControl
    {
        public const string LayoutTemplateName = "Telerik.Cms.Web.UI.Resources.ControlTemplates.AdminBreadcrumb.ascx";

        /// <summary>
        /// Built lazily by the Container getter; setting it to null makes the next access build and
        /// fill a new one.
        /// </summary>
        private BackendBreadcrumb.LayoutContainer container;
        private BackendBreadcrumb.Item currentNode;
        private List<CommandItem> breadcrumbItems = new List<CommandItem>();
        private ITemplate layoutTemplate;
        private string currentItemCssClass;
        /// <summary>
        /// Snapshot of the item count taken before binding, so the handler can tell which row is
        /// last.
        /// </summary>
        private int nodesCount;
        private int boundNodesCount;

        [Browsable(false)]
        public BackendBreadcrumb.Item CurrentNode
        {
            get { return this.currentNode; }
            set { this.currentNode = value; }
        }

        [WebSysTemplate(LayoutTemplateName, "ControlPanel_Breadcrumb_Template_Desc", "/Common/", false, "2008-11-16")]
        public virtual string LayoutTemplatePath
        {
            get
            {
                // An unset path reads as an empty string, which the item-bound handler treats as
                // "use LayoutTemplateName" when reporting a missing link.
                object layoutTemplatePathViewStateField = this.ViewState["LayoutTemplatePath"];
                if (layoutTemplatePathViewStateField != null) {
                    return (string)layoutTemplatePathViewStateField;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["LayoutTemplatePath"] = value;
            }
        }

        [TemplateContainer(typeof(CommandPanel))]
        [DefaultValue(typeof(ITemplate), "")]
        [WebSysDescription("ControlPanel_Breadcrumb_Template_Desc")]
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public virtual ITemplate LayoutTemplate
        {
            get
            {
                // An assigned template is kept as is; otherwise one is created once and reused.
                if (this.layoutTemplate == null) {
                    this.layoutTemplate = this.CreateLayoutTemplate();
                }
                return this.layoutTemplate;
            }
            set { this.layoutTemplate = value; }
        }

        protected virtual LayoutContainer Container
        {
            get
            {
                // The template is instantiated only when the container is created, so each
                // container holds exactly one copy of the layout.
                if (this.container == null) {
                    this.container = this.CreateContainer();
                    this.LayoutTemplate.InstantiateIn(this.container);
                }
                return this.container;
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        public string CurrentItemCssClass
        {
            get { return this.currentItemCssClass; }
            set { this.currentItemCssClass = value; }
        }

        protected override void CreateChildControls()
        {
            // Clearing the cached container forces a fresh template instance. Without this, the
            // old repeater, already bound and already carrying the handler, would be reused.
            this.container = null;
            Controls.Clear();
            // Both counters must be reset before DataBind, because the handler compares them row
            // by row.
            this.nodesCount = this.breadcrumbItems.Count;
            this.boundNodesCount = 0;

            this.Container.Repeater.DataSource = this.breadcrumbItems;
            // The handler is attached to the new container's repeater, so each repeater receives
            // it once.
            this.Container.Repeater.ItemDataBound += new RepeaterItemEventHandler(Repeater_ItemDataBound);
            this.Container.Repeater.DataBind();

            Controls.Add(this.Container);
        }
        
        protected virtual LayoutContainer CreateContainer()
        {
            return new LayoutContainer(this);
        }

        protected virtual ITemplate CreateLayoutTemplate()
        {
            return ControlUtils.GetTemplate(this.LayoutTemplatePath, LayoutTemplateName, typeof(BackendBreadcrumb), typeof(BackendBreadcrumb), typeof(BackendBreadcrumb), string.Empty);
        }

        public void AddBreadcrumbNode(IViewModeControl modeControl, bool generateRoute)
        {
            AddBreadcrumbNode(modeControl, generateRoute, null, null);
        }

        public void AddBreadcrumbNode(IViewModeControl modeControl, bool generateRoute, string parameter, string parentId)
        {
            // Keeps adding working even if the list field was set to null.
            if (this.breadcrumbItems == null)
            {
                this.breadcrumbItems = new List<CommandItem>();
            }

            CommandItem newItem = new CommandItem(string.Empty, modeControl.Name, string.Empty, modeControl.Title, string.Empty, string.Empty, CommandMode.QueryString);
            // With generateRoute false, the route is an empty list rather than the control's
            // route.
            newItem.commandRoute = generateRoute ? modeControl.Route : new List<string>();
            newItem.ParameterKey = modeControl.ParameterKey;
            newItem.Parameter = parameter;
            newItem.ParentIdKey = modeControl.ParentIdKey;
            newItem.ParentId = parentId;

            // Example: adding a control named "Pages" twice keeps only the first node. A control
            // with a null or empty title is never added. RecreateChildControls makes the repeater
            // rebind at once with the new list.
            if (!this.BreadcrumbNodeExists(newItem) && !string.IsNullOrEmpty(newItem.Title))
            {
                this.breadcrumbItems.Add(newItem);
                this.RecreateChildControls();
            }
        }

        private bool BreadcrumbNodeExists(CommandItem item)
        {
            foreach (CommandItem navItem in this.breadcrumbItems)
            {
                if (navItem.CommandName == item.CommandName)
                    return true;
            }
            return false;
        }

        protected virtual void Repeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows are skipped, so only data rows advance the
            // counter.
            if (e.Item.ItemType == ListItemType.Item
                || e.Item.ItemType == ListItemType.AlternatingItem
                || e.Item.ItemType == ListItemType.SelectedItem)
            {
                HttpRequest request = HttpContext.Current.Request;

                CommandItem item = (CommandItem)e.Item.DataItem;

                // Every data row of the template must contain a HyperLink with ID "command";
                // otherwise a TemplateException names the template path in use.
                HyperLink nodeLink = e.Item.FindControl("command") as HyperLink;
                if (nodeLink == null)
                {
                    string path;

                    if (!string.IsNullOrEmpty(this.LayoutTemplatePath))
                    {
                        path = this.LayoutTemplatePath;
                    }
                    else
                    {
                        path = LayoutTemplateName;
                    }

                    throw new TemplateException(path, typeof(HyperLink).FullName, "command");
                }

                // Example with three items: rows one and two reach counts 1 and 2, both below 3,
                // and get URLs; row three reaches 3 and becomes the current node.
                this.boundNodesCount++;

                nodeLink.Text = item.Title;

                if (this.boundNodesCount < this.nodesCount)
                {
                    // The URL combines the route passed through ControlUtils.SliceRoute with the
                    // item's command name, plus the parameter and parent id keys and values.
                    nodeLink.NavigateUrl = ControlUtils.CreateUrlCommand(ControlUtils.SliceRoute(item.commandRoute, item.CommandName), item.ParameterKey, item.Parameter, item.ParentIdKey, item.ParentId);
                }
                else
                {
                    // The last node is rendered without a target, marking it as the current
                    // location.
                    nodeLink.NavigateUrl = string.Empty;
                    nodeLink.CssClass = this.CurrentItemCssClass;
                }
            }
        }

        protected class LayoutContainer : GenericContainer<BackendBreadcrumb>
        {
            public LayoutContainer(BackendBreadcrumb owner)
                : base(owner)
            {
            }

            public virtual Repeater Repeater
            {
                // A required lookup: a template lacking a Repeater with ID "commandsList" throws a
                // TemplateException instead of returning null.
                get { return this.GetControl<Repeater>("commandsList", true); }
            }
        }

        /// <summary>
        /// A CommandItem with an optional ParentNode. The constructor without a parent argument leaves
        /// the parent null.
        /// </summary>
        public class Item : CommandItem
        {
            private BackendBreadcrumb.Item parent;

            public Item(string commandName, string commandArgs, string title, string description, CommandMode commandMode)
                : base(null, commandName, commandArgs, title, description, null, commandMode)
            { }

            public Item(BackendBreadcrumb.Item parent, string commandName, string commandArgs, string title, string description, CommandMode commandMode)
                : base(null, commandName, commandArgs, title, description, null, commandMode)
            {
                // Only this constructor sets the parent; ParentNode can still change it later.
                this.parent = parent;
            }

            public virtual BackendBreadcrumb.Item ParentNode
            {
                get { return this.parent; }
                set { this.parent = value; }
            }
        }
    }
}
