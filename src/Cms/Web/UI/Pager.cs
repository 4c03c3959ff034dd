#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Telerik.Framework.Web;
using Telerik.Cms.Web.UI;
using Telerik.Cms.Web;
using Telerik.Web;
using System.Web;
using System.Text;

#endregion

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// Composite pager that renders a sliding window of page numbers, either as hyperlinks carrying
    /// the page in the query string or as postback buttons. Nothing is rendered when PageCount is 1
    /// or less.
    /// </summary>
    public class Pager : CompositeControl
    {
        #region Fields

        /// <summary>
        /// This is a sitefinity pager
        /// that supports URLS for a wider search-engine
        /// coverage.
        /// </summary>
        public const string PageUrlKey = "Page";

        /// <summary>
        /// Kept in control state with selectedPage and the link mode, so paging keeps working when
        /// view state is turned off.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// Starts at 1, the first page, because the window and item handlers read this field
        /// directly; an assigned zero still reads back as 1 through the SelectedPage getter.
        /// </summary>
        private int selectedPage = 1;
        private bool _renderPageLinkAsUrl = false;
        /// <summary>
        /// Page numbers as strings, rebuilt by SetDataSource. Items are compared to
        /// selectedPage.ToString() to find the current page.
        /// </summary>
        private List<string> pages;

        private static readonly object SelectedPageChangedKey = new object();

        private ITemplate layoutTemplate;
        private PagerContainer container;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets whether the pages must be renderd
        /// as URL that points to the current pagename along
        /// with the page=number argument, rather than a callback event.
        /// </summary>
        [Category("Appearance")]
        public bool RenderPageLinkAsUrl
        {
            get
            {
                return this._renderPageLinkAsUrl;
            }
            set
            {
                this._renderPageLinkAsUrl = value;
            }
        }

        /// <exclude />
        [WebSysDescription("Pager_SelectedItemCssClass")]
        [Category("Appearance")]
        [DefaultValue("sf_PagerSelItem")]
        public string SelectedItemCssClass
        {
            get
            {
                // An assigned null is stored as null and reads back as the default class again.
                object value = this.ViewState["SelectedItemCssClass"];
                if (value != null)
                    return (string)value;
                return "sf_PagerSelItem";
            }
            set
            {
                this.ViewState["SelectedItemCssClass"] = value;
            }
        }

        /// <exclude />
        [WebSysDescription("Pager_ItemCssClass")]
        [Category("Appearance")]
        [DefaultValue("sf_PagerItem")]
        public string ItemCssClass
        {
            get
            {
                object value = this.ViewState["ItemCssClass"];
                if (value != null)
                    return (string)value;
                return "sf_PagerItem";
            }
            set
            {
                this.ViewState["ItemCssClass"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the range that will be displayed by the pager. Default = 10.
        /// </summary>
        /// <value>The range that will be displayed.</value>
        [DefaultValue(10)]
        [WebSysDescription("Pager_PagesRange")]
        [Category("Behavior")]
        public int PagesRange
        {
            get
            {
                object value = this.ViewState["PagesRange"];
                if (value != null)
                    return (int)value;
                return 10;
            }
            set
            {
                this.ViewState["PagesRange"] = value;
                // Resetting ChildControlsCreated makes the next EnsureChildControls rebuild the
                // window with the new range.
                this.ChildControlsCreated = false;
            }
        }

        /// <exclude />
        [Category("Behavior")]
        [DefaultValue(1)]
        [WebSysDescription("Pager_SelectedPage")]
        public int SelectedPage
        {
            get
            {
                // Ensure some default value. 1 because technically this pager starts with 1.
                if (this.selectedPage == 0)
                    this.selectedPage = 1;

                return this.selectedPage;
            }
            set
            {
                this.selectedPage = value;
                this.ChildControlsCreated = false;
            }
        }

        /// <exclude />
        [DefaultValue(0)]
        [Category("Behavior")]
        [WebSysDescription("Pager_PageCount")]
        public int PageCount
        {
            get
            {
                return this.pageCount;
            }
            set
            {
                this.pageCount = value;
                // Forces a rebuild, because the window and the visibility of the next link depend
                // on the count.
                this.ChildControlsCreated = false;
            }
        }

        [TemplateContainer(typeof(Pager))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        public ITemplate LayoutTemplate
        {
            get
            {
                // Loaded lazily from LayoutTemplatePath when no inline template is set.
                if (layoutTemplate == null)
                    layoutTemplate = ControlUtils.GetTemplate<DefaultPagerTemplate>(LayoutTemplatePath);

                return layoutTemplate;
            }
            set
            {
                layoutTemplate = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue("")]
        [WebSysDescription("Pager_LayoutTemplatePath")]
        public string LayoutTemplatePath
        {
            get
            {
                object value = ViewState["LayoutTemplatePath"];
                if (value != null)
                    return (string)value;

            return String.Empty;
            }
            set { ViewState["LayoutTemplatePath"] = value; }
        }

        /// <summary>
        /// Gets a repeater control which holds <see cref="HyperLink"/> controls that will link
        /// to other pages when then RenderPageLinkAsUrl property is set to true.
        /// </summary>
        /// <value>The pager repeater hyper link.</value>
        [Category("Behavior")]
        [WebSysDescription("Pager_PagerRepeaterHyperLink")]
        public Repeater PagerRepeaterHyperLink
        {
            get
            {
                // Reads the field, not the Container property, so it is null until
                // CreateChildControls has built the container.
                return this.container == null ? null : this.container.PageRepeaterHyperLink;
            }
        }

        /// <summary>
        /// Gets a repeater control which holds <see cref="LinkButton"/> controlls
        /// that will trigger a callback function.
        /// </summary>
        /// <value>The pager repeater link button.</value>
        [WebSysDescription("Pager_PagerRepeaterLinkButton")]
        [Category("Behavior")]
        public Repeater PagerRepeaterLinkButton
        {
            get
            {
                return this.container == null ? null : this.container.PagerRepeaterLinkButton;
            }
        }

        #endregion

        #region Protected properties


        protected virtual PagerContainer Container
        {
            get
            {
                // The template is instantiated only once per container. CreateChildControls clears
                // the field so each rebuild gets fresh repeaters.
                if (container == null)
                {
                    container = new PagerContainer(this);
                    this.LayoutTemplate.InstantiateIn(container);
                }

                return container;
            }
        }

        #endregion

        #region Base methods

        /// <summary>
        /// Empty begin and end tags stop the control from writing an outer span, so only the
        /// template markup is output.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer) { }
        public override void RenderEndTag(HtmlTextWriter writer) { }

        #endregion

        #region Control methods

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (this.Page != null)
            {
                // Control state is needed so that Load/SaveControlState run even when view state
                // is off.
                this.Page.RegisterRequiresControlState(this);
            }
        }

        /// <summary>
        /// Saves any server control state changes that have occurred since the time the page was posted back to the server.
        /// </summary>
        /// <returns>
        /// Returns the server control's current view state. If there is no view state associated with the server control, it returns null.
        /// </returns>
        protected override object SaveControlState()
        {
            // The order of these entries must match the indexes read in LoadControlState.
            object[] state = new object[]
            {
                pageCount,
                selectedPage,
                this._renderPageLinkAsUrl
            };

            return state;
        }

        /// <summary>
        /// Restores view-state information from a previous request that was saved with the <see cref="M:System.Web.UI.WebControls.WebControl.SaveViewState"/> method.
        /// </summary>
        /// <param name="savedState">An object that represents the server control state to be restored.</param>
        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                object[] controlState = (object[])savedState;

                this.pageCount = (int)controlState[0];
                this.selectedPage = (int)controlState[1];
                this._renderPageLinkAsUrl = (bool)controlState[2];
            }
        }

        /// <summary>
		/// Sets the page collection that will be displayed on the screen
		/// </summary>
		public void SetDataSource()
        {
            // generate a "normalized" list of pages
            this.pages = new List<string>();
            // Works out the first page number (start) and the exclusive end of the window
            // around selectedPage. For example, range 10, selected 12, count 30 gives start 8 and
            // end 18, so pages 8..17 are shown.
            int range = this.PagesRange;
            int start = 0;
            // Near the start, the window is anchored at page 1. With range 10 and selected 3,
            // pages 1..9 are shown, because the end is exclusive.
            if (selectedPage < (range / 2))
                start = 1;
            else if ((selectedPage + (range / 2)) < pageCount)
                start = selectedPage - ((range / 2) - 1);
            else
                start = pageCount - range + 1;

            // Near the end, start = count - range + 1. For example, count 12, range 10, selected 11
            // gives start 3 and end 13, so pages 3..12 are shown.
            int end = 0;
            if (selectedPage < (range / 2))
                end = range;

            else if ((selectedPage + (range / 2)) < pageCount)
                end = selectedPage + (range / 2 + 1);

            else
                end = pageCount + 1;

            // When there are fewer pages than the range, start goes to zero or below. Both ends
            // move right by the same amount so the window width stays the same.
            if (start < 1)
            {
                end += (0 - start) + 1;
                start = 1;
            }

            for (int i = start; i < end; i++)
            {
                pages.Add(i.ToString());
                // Stops once the last page is added, so the moved window never lists pages above
                // pageCount.
                if (pageCount == i)
                    break;
            }
        }

        /// <summary>
        /// Called by the ASP.NET page framework to notify server controls that use composition-based implementation to create any child controls they contain in preparation for posting back or rendering.
        /// </summary>
        protected override void CreateChildControls()
        {
            // The container is discarded so a new template instance and new repeaters are created.
            // This keeps handlers from stacking up on the old repeaters.
            this.Controls.Clear();
            this.container = null;

            // do not show the pager if there is only one page
            if (this.PageCount > 1)
            {
                // Pages must be computed before binding, since the ItemDataBound handlers index
                // into this list.
                SetDataSource();
                Repeater pageRepeater = null;

                if (this.RenderPageLinkAsUrl)
                {
                    this.Container.PagerRepeaterLinkButton.Visible = false;
                    pageRepeater = this.Container.PageRepeaterHyperLink;

                    pageRepeater.ItemDataBound += new RepeaterItemEventHandler(this.pageRepeaterHyperLink_ItemDataBound);
                }
                else
                {
                    this.Container.PageRepeaterHyperLink.Visible = false;
                    pageRepeater = this.Container.PagerRepeaterLinkButton;

                    pageRepeater.ItemDataBound += new RepeaterItemEventHandler(this.pageRepeaterLinkButton_ItemDataBound);
                }

                pageRepeater.DataSource = pages;
                // The container is added before DataBind so the repeater items are in the control
                // tree when they are bound.
                this.Controls.Add(this.Container);
                // Binding happens on every rebuild, including postbacks. This re-creates the
                // buttons and their Command handlers so the clicked button's event can be raised.
                pageRepeater.DataBind();
            }
        }

        /// <summary>
        /// Raises the selected page changed event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnSelectedPageChanged(EventArgs e)
        {
            EventHandler<EventArgs> handler = (EventHandler<EventArgs>)this.Events[SelectedPageChangedKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region Events

        /// <summary>
        /// Does the page reload.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        private void Repeater_Command(object sender, CommandEventArgs e)
        {
            // Unknown command names do nothing, so no rebuild and no event take place.
            bool reload = true;
            switch (e.CommandName)
            {
                case "JumpPage":
                    // The argument is a page-number string set from the pages list in
                    // pageRepeaterLinkButton_ItemDataBound.
                    this.selectedPage = Int32.Parse((string)e.CommandArgument);
                    break;
                case "PreviousPage":
                    this.selectedPage--;
                    break;
                case "NextPage":
                    this.selectedPage++;
                    break;
                default:
                    reload = false;
                    break;
            }

            if (reload)
            {
                // Rebuilds the window around the new page before SelectedPageChanged handlers run.
                this.ChildControlsCreated = false;
                this.OnSelectedPageChanged(EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Raised when the selected page is changed.
        /// </summary>
        [Category("Action")]
        public event EventHandler<EventArgs> SelectedPageChanged
        {
            add
            {
                this.Events.AddHandler(SelectedPageChangedKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(SelectedPageChangedKey, value);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Gets a fully qualified URL to the page on the specified index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected virtual string GetPageUrl(int index)
        {
            // With a CMS request, the page key is set on its query string and the language service
            // may rewrite the URL. Otherwise the URL is built from the current file path and query
            // string.
            string pageUrl = String.Empty;
            CmsHttpRequest request = Telerik.CmsContext.CurrentRequest;
            if (request != null)
            {
                // This writes into the current request's query string collection, so the last
                // index set stays there for later calls.
                request.QueryStirng[PageUrlKey] = index.ToString();

                pageUrl = request.ToString();

                IUrlService languageService = UrlServices.GetLanguageService();
                if (languageService != null)
                    pageUrl = languageService.ResolveLanguageUrl(pageUrl);

                return pageUrl;
            }

            StringBuilder builder = new StringBuilder();
            if (Telerik.CmsContext.CurrentUrl != null)
            {
                // append the current os page path
                builder.Append(HttpContext.Current.Request.CurrentExecutionFilePath);
            }
            
            bool containsQuestion = false;

            // Copies every query parameter except an existing Page key, in any case, so the new
            // page number replaces it rather than being added twice.
            foreach (string name in this.Context.Request.QueryString.AllKeys)
            {
                if (String.Compare(name, PageUrlKey, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    if (!containsQuestion)
                    {
                        AppendParam(builder, name, this.Context.Request.QueryString[name], containsQuestion);
                        containsQuestion = true;
                    }
                    else
                    {
                        AppendParam(builder, name, this.Context.Request.QueryString[name], containsQuestion);
                    }
                }
            }

            // Always added last. If no other parameter was copied, it begins the query with "?".
            AppendParam(builder, PageUrlKey, index.ToString(), containsQuestion);

            return builder.ToString();
        }

        /// <summary>
        /// Encodes the key and value, then joins them with "?" for the first parameter or "&amp;"
        /// after that.
        /// </summary>
        private static void AppendParam(StringBuilder builder, string key, string value, bool containsQuestion)
        {
            string encodedKey = HttpUtility.UrlEncode(key);
            string encodedValue = HttpUtility.UrlEncode(value);
            if (!containsQuestion)
                builder.Append("?" + encodedKey + "=" + encodedValue);
            else
                builder.Append("&" + encodedKey + "=" + encodedValue);
        }

        #endregion

        #region Event handlers for the "link button" pager

        /// <summary>
        ///  When the "pager is a list of LinkButton" and the mode is "Callback"
        /// </summary>
        protected void pageRepeaterLinkButton_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                IButtonControl button = e.Item.FindControl("SingleItem") as IButtonControl;
                if (button != null)
                {
                    // get index and select the link in the pages list
                    int index = e.Item.ItemIndex;

                    // change the look of the element which corresponds to the current selected page
                    WebControl element = (WebControl)button;
                    // The current page keeps a label but gets an inert href and no command, so
                    // clicking it posts nothing back.
                    if (pages[index] == this.selectedPage.ToString())
                    {
                        // mark the link element inactive
                        // this is necessary because by default the pager renders javascript:__dopostback..
                        element.Attributes.Add("href", "javascript:void(0)");
                        element.CssClass = this.SelectedItemCssClass;

                        // set label;
                        button.Text = pages[index];
                    }
                    else
                    {
                        button.CommandName = "JumpPage";
                        button.CommandArgument = pages[index];
                        button.Command += new CommandEventHandler(this.Repeater_Command);

                        button.Text = pages[index];
                        element.CssClass = this.ItemCssClass;
                    }
                }
            }
            else if (e.Item.ItemType == ListItemType.Header)
            {
                Control previousPage = e.Item.FindControl("PreviousPage");
                if (previousPage != null)
                {
                    // Hidden on page 1. The Command handler is still attached, so a hidden button
                    // stays wired.
                    previousPage.Visible = this.selectedPage > 1;

                    ((IButtonControl)previousPage).Command += new CommandEventHandler(this.Repeater_Command);
                    ((IButtonControl)previousPage).CommandName = "PreviousPage";
                }
            }
            else if (ListItemType.Footer == e.Item.ItemType)
            {
                Control nextPage = e.Item.FindControl("NextPage");
                if (nextPage != null)
                {
                    // Hidden on the last page, when selectedPage equals pageCount.
                    nextPage.Visible = this.selectedPage < this.pageCount;
                    ((IButtonControl)nextPage).Command += new CommandEventHandler(this.Repeater_Command);
                    ((IButtonControl)nextPage).CommandName = "NextPage";
                }
            }
        }

        #endregion

        #region Event handlers for the "hyper link" pager

        /// <summary>
        /// When the "pager is a list of HyperLink controls" and the mode is "URL"
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.RepeaterItemEventArgs"/> instance containing the event data.</param>
        protected void pageRepeaterHyperLink_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                HyperLink link = e.Item.FindControl("SingleItem") as HyperLink;
                if (link != null)
                {
                    // get index and select the link in the pages list
                    int index = e.Item.ItemIndex;

                    // change the look of the element which corresponds to the current selected page
                    if (pages[index] == this.selectedPage.ToString())
                    {
                        // The current page is shown as a link that does not navigate.
                        link.NavigateUrl = "javascript:void(0)";
                        link.CssClass = this.SelectedItemCssClass;

                        // set label;
                        link.Text = pages[index];
                    }
                    else
                    {
                        // Other pages link to the same URL with Page set to that page number.
                        link.NavigateUrl = this.GetPageUrl(Int32.Parse(pages[index]));
                        link.Text = pages[index];
                        link.CssClass = this.ItemCssClass;
                    }
                }
            }
            else if (e.Item.ItemType == ListItemType.Header)
            {
                HyperLink previousPage = e.Item.FindControl("PreviousPage") as HyperLink;
                if (previousPage != null)
                {
                    previousPage.Visible = this.selectedPage > 1;

                    if (previousPage.Visible)
                    {
                        previousPage.NavigateUrl = this.GetPageUrl(this.selectedPage - 1);
                    }
                }
            }
            else if (ListItemType.Footer == e.Item.ItemType)
            {
                HyperLink nextPage = e.Item.FindControl("NextPage") as HyperLink;
                if (nextPage != null)
                {
                    nextPage.Visible = this.selectedPage < this.pageCount;
                    if (nextPage.Visible)
                    {
                        nextPage.NavigateUrl = this.GetPageUrl(this.selectedPage + 1);
                    }
                }
            }
        }
        #endregion

        #region PagerContainer

        /// <summary>
        /// Template container that looks up the two page repeaters by ID. Both IDs must be in the
        /// layout template, since both are fetched as required.
        /// </summary>
        public class PagerContainer : GenericContainer<Pager>
        {
            private Repeater pageButtonRepeater;
            private Repeater pageHyperRepeater;

            public PagerContainer(Pager owner)
                : base(owner) { }

            public Repeater PagerRepeaterLinkButton
            {
                get
                {
                    if (this.pageButtonRepeater == null)
                        this.pageButtonRepeater = this.FindRequiredControl<Repeater>("PageRepeaterLinkButton");

                    return this.pageButtonRepeater;
                }
            }

            public Repeater PageRepeaterHyperLink
            {
                get
                {
                    if (this.pageHyperRepeater == null)
                        this.pageHyperRepeater = this.FindRequiredControl<Repeater>("PageRepeaterHyperLink");

                    return this.pageHyperRepeater;
                }
            }

            /// <summary>
            /// Finds a control of the required type by its ID.
            /// </summary>
            /// <param name="requiredType">Control type</param>
            /// <param name="id">Control requested</param>
            /// <returns></returns>
            public virtual Control GetControl(Type requiredType, string id)
            {
                return this.FindControl(requiredType, id, false);
            }
        }
        #endregion

        #region DefaultPagerTemplate
        /// <summary>
        /// Fallback used when neither LayoutTemplate nor LayoutTemplatePath supplies a template.
        /// Instantiating it always throws, so one of them must be set.
        /// </summary>
        private class DefaultPagerTemplate : ITemplate
        {
            private Pager parent;

            public void InstantiateIn(Control container)
            {
                throw new NotSupportedException("Default template is not yet supported.");
            }
        }
        #endregion
    }
}
