using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Telerik.Framework.Web;
using System.ComponentModel;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// BreadCrumb web control with support for custom templates. 
    /// </summary>
    [ToolboxData("<{0}:BackendBreadcrumbControl  runat=server></{0}:BackendBreadcrumbControl>")]
    public class Breadcrumb : System.Web.UI.WebControls.SiteMapPath
    {
        #region Properties
        /// <summary>
        /// Gets or sets whether the starting node will be rendered in breadcrumb.
        /// </summary>
        [WebSysDescription("Breadcrumb_ShowStartingNode")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public virtual bool ShowStartingNode
        {
            // A missing view-state entry reads as false, which matches DefaultValue.
            get { object o = ViewState["ShowStartingNode"]; return (o != null && (bool)o); }
            // Only a changed value is written, which keeps the default out of view state.
            set { if (value != ShowStartingNode) ViewState["ShowStartingNode"] = value; }
        }

        /// <summary>
        /// Gets or sets url to user control that will be used as node template.
        /// </summary>
        [Category("Appearance")]
        [UrlProperty()]
        [DefaultValue("")]
        public virtual string NodeTemplateUrl
        {
            get { object o = ViewState["NodeTemplateUrl"]; return (o == null ? String.Empty : (string)o); }
            set { if (value != NodeTemplateUrl) ViewState["NodeTemplateUrl"] = value; }
        }
        
        /// <summary>
        /// Gets or sets url to user control that will be used as current node template.
        /// </summary>
        [Category("Appearance")]
        [UrlProperty()]
        [DefaultValue("")]
        public virtual string CurrentNodeTemplateUrl
        {
            get { object o = ViewState["CurrentNodeTemplateUrl"]; return (o == null ? String.Empty : (string)o); }
            set { if (value != CurrentNodeTemplateUrl) ViewState["CurrentNodeTemplateUrl"] = value; }
        }

        /// <summary>
        /// Gets or sets url to user control that will be used as root node template.
        /// </summary>
        [Category("Appearance")]
        [WebEditor("Telerik.FileManager.UrlWebEditor, Telerik.FileManager")]
        [DefaultValue("")]
        [UrlProperty()]
        public virtual string RootNodeTemplateUrl
        {
            get { object o = ViewState["RootNodeTemplateUrl"]; return (o == null ? String.Empty : (string)o); }
            set { if (value != RootNodeTemplateUrl) ViewState["RootNodeTemplateUrl"] = value; }
        }
        
        /// <summary>
        /// Gets or sets url to user control that will be used as node template.
        /// </summary>
        [Category("Appearance")]
        [UrlProperty()]
        [DefaultValue("")]
        public virtual string PathSeparatorTemplateUrl
        {
            get { object o = ViewState["PathSeparatorTemplateUrl"]; return (o == null ? String.Empty : (string)o); }
            set { if (value != PathSeparatorTemplateUrl) ViewState["PathSeparatorTemplateUrl"] = value; }
        }

        /// <summary>
        /// Gets or sets template used to display each node.
        /// </summary>
        public override ITemplate NodeTemplate
        {
            get 
            {
                // The template is loaded from the URL on first read and cached in base. When Page
                // is null nothing is loaded, and a later read tries again.
                if (base.NodeTemplate == null && NodeTemplateUrl != String.Empty)
                {
                    if (Page != null) base.NodeTemplate = Page.LoadTemplate(NodeTemplateUrl);
                }

                return base.NodeTemplate;
            }
            set
            {
                base.NodeTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets template used to display current node.
        /// </summary>
        public override ITemplate CurrentNodeTemplate
        {
            get 
            {
                if (base.CurrentNodeTemplate == null && CurrentNodeTemplateUrl != String.Empty)
                {
                    if (Page != null) base.CurrentNodeTemplate = Page.LoadTemplate(CurrentNodeTemplateUrl);
                }

                return base.CurrentNodeTemplate;
            }
            set
            {
                base.CurrentNodeTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets template used to display root node.
        /// </summary>
        public override ITemplate RootNodeTemplate
        {
            get 
            {
                if (base.RootNodeTemplate == null && RootNodeTemplateUrl != String.Empty)
                {
                    if (Page != null) base.RootNodeTemplate = Page.LoadTemplate(RootNodeTemplateUrl);
                }

                return base.RootNodeTemplate;
            }
            set
            {
                base.RootNodeTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets template used to display node separator.
        /// </summary>
        public override ITemplate PathSeparatorTemplate
        {
            get 
            {
                if (base.PathSeparatorTemplate == null && PathSeparatorTemplateUrl != String.Empty)
                {
                    if (Page != null) base.PathSeparatorTemplate = Page.LoadTemplate(PathSeparatorTemplateUrl);
                }

                return base.PathSeparatorTemplate;
            }
            set
            {
                base.PathSeparatorTemplate = value;
            }
        }
        #endregion

        #region GUI rendering
        /// <summary>
        /// Overrides the base item building so that ShowStartingNode hides the root, with root and
        /// current templates falling back to NodeTemplate.
        /// </summary>
        protected override void InitializeItem(SiteMapNodeItem item)
        {
            ITemplate itemTemplate = null;
            Style itemStyle = null;

            SiteMapNodeItemType type = item.ItemType;
            SiteMapNode node = item.SiteMapNode;

            switch (type)
            {
                // append root node
                case SiteMapNodeItemType.Root:
                    if (ShowStartingNode == false)
                    {
                        // The root is followed by a separator, so that separator is suppressed
                        // too. Otherwise the trail would start with a stray separator.
                        skipNextSeparator = true;
                        // Mono builds the trail from the current node up, so there the root's
                        // separator was created just before the root.
                        if (lastSeparator != null) lastSeparator.Visible = false;
                        return;
                    }

                    itemTemplate = (RootNodeTemplate != null ? RootNodeTemplate : NodeTemplate);
                    itemStyle = RootNodeStyle;
                    break;

                // append parent node
                case SiteMapNodeItemType.Parent:
                    itemTemplate = NodeTemplate;
                    itemStyle = NodeStyle;
                    break;

                // append current node
                case SiteMapNodeItemType.Current:
                    // The current node starts (Mono) or ends the build, so no state leaks into the next one.
                    lastSeparator = null;
                    skipNextSeparator = false;
                    itemTemplate = (CurrentNodeTemplate != null ? CurrentNodeTemplate : NodeTemplate);
                    itemStyle = CurrentNodeStyle;
                    break;

                // append path separator
                case SiteMapNodeItemType.PathSeparator:
                    // This flag is set only by a hidden root and is consumed by exactly the next
                    // separator.
                    if (skipNextSeparator)
                    {
                        skipNextSeparator = false;
                        return;
                    }

                    lastSeparator = item;
                    itemTemplate = PathSeparatorTemplate;
                    itemStyle = PathSeparatorStyle;
                    break;

                // unknown
                default:
                    break;
            }

            // apply template to item if there is a template
            if (itemTemplate != null)
            {
                itemTemplate.InstantiateIn(item);
                item.ApplyStyle(itemStyle);

                return;
            }

            // Without a separator template, PathSeparator is rendered as encoded text.
            if (type == SiteMapNodeItemType.PathSeparator)
            {
                Literal sep = new Literal();
                sep.Mode = LiteralMode.Encode;
                sep.Text = PathSeparator;

                item.Controls.Add(sep);
                item.ApplyStyle(itemStyle);

                return;
            }

            // Without a template, the current node is plain encoded text unless
            // RenderCurrentNodeAsLink is set. Every other node becomes a hyperlink.
            if (type == SiteMapNodeItemType.Current && RenderCurrentNodeAsLink == false)
            {
                Literal literal = new Literal();
                literal.Mode = LiteralMode.Encode;
                literal.Text = node.Title;

                item.Controls.Add(literal);
                item.ApplyStyle(itemStyle);

                return;
            }

            HyperLink link = new HyperLink();
            link.EnableTheming = false;
            link.Enabled = this.Enabled;
            link.NavigateUrl = ResolveUrl(node.Url);
            link.Text = HttpUtility.HtmlEncode(node.Title);

            if (ShowToolTips)
            {
                link.ToolTip = node.Description;
            }

            item.Controls.Add(link);
            // The style goes on the link rather than the item, unlike the template branches.
            link.ApplyStyle(itemStyle);
        }
        #endregion

        private bool skipNextSeparator;
        private SiteMapNodeItem lastSeparator;
    }
}
