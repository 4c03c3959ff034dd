/*
 * Edits a set of Guids by showing data rows in a templated repeater with a checkbox on each row,
 * and keeping the checked rows' ids in selectedIds. CreateChildControls instantiates the template
 * into a PropertySelectorContainer, which finds its named controls by ID. It adds an
 * ObjectDataSource built from TypeName, SelectedMethod and SelectedParameters, which calls its
 * select method on Manager, and binds the repeater to it. Reading Value merges the checkbox states
 * into selectedIds, and setting it forces a rebuild. OnInit registers for control state so that
 * providerName and selectedIds survive postbacks. An optional two-item list switches between all
 * items and specific items, and the repeater panel is enabled only for the second.
 */
using System;
using System.Web.UI;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Telerik.Framework.Web;
using Telerik.Cms.Web.UI.Resources;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// The editor's value type is Guid[], but the ids are kept internally in a List&lt;Guid&gt; so
    /// that checkbox changes can be merged one at a time.
    /// </summary>
    public class BaseGuidSelector : WebUITypeEditor<Guid[]>
    {
        /// <summary>
        /// Contains a list of the ids that are selected.
        /// </summary>
        protected List<Guid> selectedIds = new List<Guid>();
        /// <summary>
        /// Holds either a Template set by the caller or the one InitializeTemplate loads from
        /// TemplatePath. Once loaded it stays in this field, so a later change to TemplatePath has
        /// no effect on rebuilds.
        /// </summary>
        private ITemplate dialogTemplate;
        private string providerName;
        /// <summary>
        /// Null until CreateChildControls first runs, and replaced with a fresh container on every
        /// rebuild.
        /// </summary>
        private PropertySelectorContainer container;
        private string typeName;
        private string selectedMethod;
        private ParameterCollection parameters;
        /// <summary>
        /// Given to the data source in DataSource_ObjectCreating, so the select method runs on this
        /// object rather than on an instance the ObjectDataSource would create from TypeName.
        /// </summary>
        private object manager;

        /// <summary>
        /// Gets or sets the parent ids that should be checked in the tree
        /// </summary>
        /// <value>The page ids.</value>
        public override Guid[] Value
        {
            get
            {
                // Merges the current checkbox states into selectedIds before returning. Ids whose
                // rows are not in the repeater keep their earlier state. Until the child controls
                // are (re)built, after a set or before the first build, the stored ids are returned.
                if (this.ChildControlsCreated) this.UpdateSelectedIds();
                return this.selectedIds.ToArray();
            }
            set
            {
                // Copies the array into a new list, so later changes to the caller's array are not
                // seen; a null array makes the List constructor throw ArgumentNullException.
                this.selectedIds = new List<Guid>(value);
                // Marking the children as not created makes the next EnsureChildControls rebuild
                // the list selection from the new ids. It also stops the getter from merging
                // checkbox states left over from the old ids.
                this.ChildControlsCreated = false;
            }
        }

        public virtual string TemplatePath
        {
            get
            {
                // A path stored in ViewState wins; otherwise the fixed default path below is used.
                object result = this.ViewState["TemplatePath"];
                if (result != null)
                    return (string)result;
                return "~/Sitefinity/Admin/ControlTemplates/Selectors/BaseGuidSelectorTamplate.ascx";
            }
            set
            {
                this.ViewState["TemplatePath"] = value;
            }
        }

        public virtual ITemplate Template
        {
            get
            {
                return this.dialogTemplate;
            }
            set
            {
                this.dialogTemplate = value;
            }
        }

        /// <summary>
        /// Kept in control state together with selectedIds, not in ViewState.
        /// </summary>
        [Category("Data")]
        public string ProviderName
        {
            get
            {
                return this.providerName;
            }
            set
            {
                this.providerName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the binded objects type
        /// </summary>
        /// <value>The name of the binded type</value>
        public string TypeName
        {
            get
            {
                return typeName;
            }
            set
            {
                typeName = value;
            }
        }

        /// <summary>
        /// Read only in CreateChildControls as the ObjectDataSource SelectMethod, so a change after
        /// the build takes effect only on the next rebuild.
        /// </summary>
        public string SelectedMethod
        {
            get
            {
                return this.selectedMethod;
            }
            set
            {
                this.selectedMethod = value;
            }
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public ParameterCollection SelectedParameters
        {
            get
            {
                // Created on first access so callers can add parameters at any time before the
                // build; CreateChildControls copies each of them into the data source's
                // SelectParameters.
                if (this.parameters == null)
                {
                    this.parameters = new ParameterCollection();
                }
                return this.parameters;
            }

        }

        public object Manager
        {
            get
            {
                return this.manager;
            }
            set
            {
                this.manager = value;
            }
        }

        /// <summary>
        /// Gets or sets the text that is shown for the "Select all" item.
        /// </summary>
        public string SelectAllItemsText
        {
            get
            {
                // Null means the text was never set, so an empty string is returned; the same
                // pattern is used by the two text properties below.
                object text = this.ViewState["SelectAllItemsText"];
                if (text != null)
                    return (string)text;
                return string.Empty;
            }
            set
            {
                this.ViewState["SelectAllItemsText"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the text that is shown for the "Select specific items" item.
        /// </summary>
        public string SelectSpecificItemsText
        {
            get
            {
                object text = this.ViewState["SelectSpecificItemsText"];
                if (text != null)
                    return (string)text;
                return string.Empty;
            }
            set
            {
                this.ViewState["SelectSpecificItemsText"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the text that appears if the list is empty
        /// </summary>
        public string EmptyMessage
        {
            get
            {
                object text = this.ViewState["EmptyMessage"];
                if (text != null)
                    return (string)text;
                return string.Empty;
            }
            set
            {
                this.ViewState["EmptyMessage"] = value;
            }
        }

        protected virtual PropertySelectorContainer Container
        {
            get
            {
                return this.container;
            }
        }

        #region Protected Methods

        /// <summary>
        /// Override OnInit to register Page  
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Without this registration ASP.NET would not call SaveControlState and
            // LoadControlState, and the provider name and selected ids would be lost on postback.
            if (this.Page != null)
                this.Page.RegisterRequiresControlState(this);
        }

        /// <summary>
        /// Render nothing
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// Render nothing
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// Load saved state of the control
        /// </summary>
        /// <param name="savedState"></param>
        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                // The array layout must match SaveControlState: index 0 is the provider name and
                // index 1 is the id list. Changing one side requires changing the other.
                object[] state = (object[])savedState;
                this.providerName = (string)state[0];
                this.selectedIds = (List<Guid>)state[1];
            }
        }

        protected override object SaveControlState()
        {
            // The list object itself is stored, not a copy of its contents.
            return new object[] { this.providerName, this.selectedIds };
        }

        /// <summary>
        /// This method will usually create the envelope container here.
        /// </summary>
        protected override void CreateChildControls()
        {
            // Clearing first lets the control be rebuilt after a Value set without keeping
            // duplicate children from the earlier build.
            this.Controls.Clear();
            this.InitializeTemplate();
            // Guards the merge and the list selection below against a null id list.
            if (this.selectedIds == null)
            {
                this.selectedIds = new List<Guid>();
            }

            ObjectDataSource dataSource = new ObjectDataSource();
            // The repeater finds the data source through this ID (assigned further down), so the
            // ID and the DataSourceID must stay equal.
            dataSource.ID = "SelectorDataSource";
            dataSource.TypeName = this.typeName;
            dataSource.SelectMethod = this.selectedMethod;

            foreach (Parameter parameter in this.SelectedParameters)
            {
                dataSource.SelectParameters.Add(parameter);
            }

            // Without this handler the ObjectDataSource would create its own instance of TypeName
            // instead of using Manager.
            dataSource.ObjectCreating += new ObjectDataSourceObjectEventHandler(DataSource_ObjectCreating);

            this.container.TemplateContainer.Controls.Add(dataSource);

            if (this.container.List != null)
            {
                // The template's list must have at least two items: index 0 means all items and
                // index 1 means specific items. With fewer items these lines throw
                // ArgumentOutOfRangeException.
                this.container.List.Items[0].Text = this.SelectAllItemsText;
                this.container.List.Items[1].Text = this.SelectSpecificItemsText;
                this.SetSelectedListItem();
                // The handler is attached to the list created by this build, since each rebuild
                // instantiates a new container and list.
                this.container.List.SelectedIndexChanged += new EventHandler(this.List_SelectedIndexChanged); 
            }

            this.container.RepeaterControl.DataSourceID = dataSource.ID;

            // The optional View and Upload buttons get client-side onclick handlers that open the
            // libraries module, resolved against the page, in a new browser window.
            if (this.container.View != null)
            {
                (this.container.View as LinkButton).Attributes.Add("onclick", "window.open('" + this.Page.ResolveUrl("Modules.aspx?module=Libraries") + "', '_blank', '');");
            }

            if (container.Upload != null)
            {
                (this.container.Upload as LinkButton).Attributes.Add("onclick", "window.open('" + this.Page.ResolveUrl("Modules.aspx?module=Libraries&mode=Upload") + "', '_blank', '');");
            }

            this.Controls.Add(this.container);
        }

        /// <summary>
        /// Render the control
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // set empty message
            if (this.container.EmptyHolder != null && this.container.EmptyMessage != null)
            {
                // The item count reflects what the data source returned. For example, if the
                // select method returns no rows, Items.Count is 0, so the empty message is shown
                // and the repeater is hidden. This toggling happens only when the template
                // provides both the holder and the message control.
                if (this.container.RepeaterControl.Items.Count == 0)
                {
                    this.container.EmptyMessage.Text = this.EmptyMessage;
                    this.container.EmptyHolder.Visible = true;
                    this.container.RepeaterControl.Visible = false;
                }
                else
                {
                    this.container.EmptyHolder.Visible = false;
                    this.container.RepeaterControl.Visible = true;
                }
            }

            base.Render(writer);
        }

        /// <summary>
        /// Creates the container that will hold the controls.
        /// </summary>
        protected virtual PropertySelectorContainer CreatePropertySelectorContainer()
        {
            return new PropertySelectorContainer();
        }

        /// <summary>
        /// Initializes the template.
        /// </summary>
        protected virtual void InitializeTemplate()
        {
            // A new container is created on every build through this virtual factory, so
            // subclasses can supply a derived container type.
            this.container = this.CreatePropertySelectorContainer();
            // A Template set by the caller is used; otherwise it is loaded from TemplatePath.
            if (this.dialogTemplate == null)
            {
                // The loaded template is cached in dialogTemplate, so the path is read only on the
                // first build.
                this.dialogTemplate = ControlUtils.GetTemplate<DefaultDialogTemplate>(this.TemplatePath);
            }
            this.dialogTemplate.InstantiateIn(this.container);
        }

        /// <summary>
        /// The base version returns Guid.Empty for any item; subclasses can override it to map a
        /// bound data item to its id.
        /// </summary>
        protected virtual Guid GetItemId(object item)
        {
            return Guid.Empty;
        }

        #endregion

        #region Private methods

        private void SetSelectedListItem()
        {
            // Exactly one item ends up selected: index 0 when there are no ids, index 1 otherwise.
            // For example, with selectedIds holding one id, "specific items" is selected.
            this.container.List.ClearSelection();
            int i = 0;
            if (this.selectedIds != null && this.selectedIds.Count > 0)
            {
                i = 1;
            }
            this.container.List.Items[i].Selected = true;
        }

        /// <summary>
        /// Recalculate the container's selected ids
        /// </summary>
        private void UpdateSelectedIds()
        {
            // Only rows already in the repeater are visited, and header, footer and separator rows
            // are skipped. For example, if selectedIds is {A, B} and the rows show B unchecked and
            // C checked, the result is {A, C}: A keeps its state, B is removed and C is added.
            if (this.container.RepeaterControl != null)
            {
                foreach (RepeaterItem rItem in this.container.RepeaterControl.Items)
                {
                    if (rItem.ItemType == ListItemType.Item || rItem.ItemType == ListItemType.AlternatingItem)
                    {
                        // Each item row must contain a CheckBox with the ID selectedCheckbox;
                        // otherwise an exception is thrown with the CannotFindControl message.
                        CheckBox check = (CheckBox)rItem.FindControl("selectedCheckbox");
                        if (check == null)
                            throw new Exception(string.Format(Messages.CannotFindControl, "selectedCheckbox", "repeater ItemTemplate"));
                        
                        if (check.Attributes["ParentID"] != null)
                        {
                            // The checkbox's ParentID attribute carries the row's id; a value that
                            // is not a Guid string makes the Guid constructor throw
                            // FormatException. Rows without the attribute are ignored.
                            Guid parentId = new Guid(check.Attributes["ParentID"]);
                            if (check.Checked)
                            {
                                // The Contains checks keep the list free of duplicates when the
                                // same id is merged again.
                                if (!this.selectedIds.Contains(parentId))
                                    this.selectedIds.Add(parentId);
                            }
                            else
                            {
                                if (this.selectedIds.Contains(parentId))
                                    this.selectedIds.Remove(parentId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks every item checkbox in the repeater; used when the user switches to "all items".
        /// </summary>
        private void ClearSelectedIds()
        {
            // Only the checkboxes are cleared; selectedIds itself changes later, when Value is
            // read and UpdateSelectedIds sees the unchecked boxes and removes their ids.
            if (this.container.RepeaterControl != null)
            {
                foreach (RepeaterItem rItem in this.container.RepeaterControl.Items)
                {
                    if (rItem.ItemType == ListItemType.Item || rItem.ItemType == ListItemType.AlternatingItem)
                    {
                        CheckBox check = (CheckBox)rItem.FindControl("selectedCheckbox");
                        if (check == null)
                            throw new Exception(string.Format(Messages.CannotFindControl, "selectedCheckbox", "repeater ItemTemplate"));
                        
                        if (check.Checked)
                        {
                            check.Checked = false;
                        }

                    }
                }
            }
        }
        #endregion

        #region Event handlers

        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The sender is the mode list, and the panel is enabled only when item 1 ("specific
            // items") is selected.
            this.container.Panel.Enabled = ((ListControl)sender).Items[1].Selected;
            if (!(this.container.Panel.Enabled))
            {
                // Switching to "all items" unchecks every visible row, so the next Value read
                // drops those ids.
                this.ClearSelectedIds();
            }
        }

        private void DataSource_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            // Setting ObjectInstance makes the ObjectDataSource call SelectMethod on this object.
            e.ObjectInstance = this.manager;
        }

        #endregion

        /// <summary>
        /// InstantiateIn throws NotImplementedException for any container.
        /// </summary>
        protected class DefaultDialogTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            {
                throw new NotImplementedException("Default template is not yet supported.");
            }
        }

        /// <summary>
        /// This is a container that is populated by the properties of the containing property selector's types.
        /// </summary>
        protected class PropertySelectorContainer : GenericContainer
        {
            /// <summary>
            /// Gets the panel.
            /// </summary>
            /// <value>The panel.</value>
            public virtual Panel Panel
            {
                get
                {
                    // The repeater panel is looked up once by the ID repeaterPanel and then cached
                    // in the field.
                    if (this.panel == null)
                    {
                        this.panel = GetControl<Panel>("repeaterPanel", true);
                    }
                    return this.panel;
                }
            }

            /// <summary>
            /// Gets the repeater.
            /// </summary>
            /// <value>The repeater.</value>
            public virtual Repeater RepeaterControl
            {
                get
                {
                    if (this.repeater == null)
                    {
                        // The repeater is looked up by the ID repeater on first access and cached;
                        // UpdateSelectedIds and ClearSelectedIds both read rows through it.
                        this.repeater = GetControl<Repeater>("repeater", true);
                    }
                    return this.repeater;
                }
            }

            /// <summary>
            /// Gets the list control.
            /// </summary>
            /// <value>The List control.</value>
            public ListControl List
            {
                get
                {
                    // Reading any of the optional controls first triggers a single lookup of all
                    // five.
                    LoadOptionalControls();
                    return this.list;
                }
            }

            public IButtonControl View
            {
                get
                {
                    LoadOptionalControls();
                    return this.view;
                }
            }

            public IButtonControl Upload
            {
                get
                {
                    LoadOptionalControls();
                    return this.upload;
                }
            }

            public PlaceHolder EmptyHolder
            {
                get
                {
                    LoadOptionalControls();
                    return this.emptyMessageHolder;
                }
            }

            public ITextControl EmptyMessage
            {
                get
                {
                    LoadOptionalControls();
                    return this.emptyMessage;
                }
            }

            protected bool OptionalControlsLoaded
            {
                get
                {
                    return this.optionalControlsLoadedImpl;
                }
            }

            private bool optionalControlsLoadedImpl;
            private Repeater repeater;
            private ListControl list;
            private Panel panel;
            private IButtonControl view;
            private IButtonControl upload;
            private PlaceHolder emptyMessageHolder;
            private ITextControl emptyMessage;

            protected virtual void LoadOptionalControls()
            {
                // The flag limits the lookup to one pass, so controls added to the container after
                // the first access are never seen. View and upload are fetched as Control and then
                // cast, so a control with one of those IDs that does not implement IButtonControl
                // throws InvalidCastException.
                if (!this.optionalControlsLoadedImpl)
                {
                    this.list = GetControl<ListControl>("list", false);

                    this.view = (IButtonControl)GetControl<Control>("view", false);
                    this.upload = (IButtonControl)GetControl<Control>("upload", false);

                    this.emptyMessageHolder = GetControl<PlaceHolder>("emptyMessageHolder", false);
                    this.emptyMessage = GetControl<ITextControl>("emptyMessage", false);
                    optionalControlsLoadedImpl = true;
                }
            }
        }
    }
}
