using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Collections.Generic;

using Telerik.Framework.Web;
using Telerik.Web.UI;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// Checklist editor whose value is the set of strings ticked in a repeater bound to an
    /// ObjectDataSource. A two-item list switches between "all" (index 0) and "specific items"
    /// (index 1), and an empty selection stands for "all".
    /// </summary>
    public class BaseStringSelector : WebUITypeEditor<string[]>
    {
        /// <summary>
        /// Contains a list of the strings that are selected.
        /// </summary>
        protected List<string> selectedStrings = new List<string>();

        private ITemplate dialogTemplate;
        private string providerName;
        private PropertySelectorContainer container;
        private string typeName;
        private string selectedMethod;
        private ParameterCollection parameters;
        private object manager;

        /// <summary>
        /// Gets or sets the current value of the editor.
        /// </summary>
        /// <value>The value in the editor.</value>
        public override string[] Value
        {
            get
            {
                // Checkbox states posted back are merged into selectedStrings first, so the
                // returned array reflects what the user ticked and not only what was stored. Until
                // the child controls are (re)built, after a set or before the first build, the
                // stored strings are returned as they are.
                if (this.ChildControlsCreated) this.UpdateSelectedStrings();

                return this.selectedStrings.ToArray();
            }
            set
            {
                // A null value keeps the previous selection instead of clearing it.
                if (value != null)
                {
                    this.selectedStrings = new List<string>(value);
                }

                // This forces CreateChildControls to run again, so the list and checkboxes are
                // rebuilt from the new selection.
                this.ChildControlsCreated = false;
            }
        }

        /// <summary>
        /// Gets the path to the .ascx template that is used when <see cref="Telerik.Framework.Web.IWebUITypeEditor.Mode" /> is set to Dialog.
        /// </summary>
        /// <remarks>Usually the .ascx template is loaded by the control itself. When the control is databound to a <see cref="P:Telerik.Framework.Web.WebControls.WebUITypeEditor.PropertySource" />
        /// the .ascx template can be overriden by setting this property.</remarks>
        public virtual string TemplatePath
        {
            get
            {
                object value = this.ViewState["TemplatePath"];
                if (value != null) return (string)value;

                return "~/Sitefinity/Admin/ControlTemplates/Selectors/BaseStringSelectorTemplate.ascx";
            }
            set { this.ViewState["TemplatePath"] = value; }
        }

        /// <summary>
        /// Gets or sets the template used when the editor is in dialog mode.
        /// </summary>
        /// <value>The template.</value>
        /// <remarks>Usually the .ascx template is loaded by the control itself. When the control is databound to a <see cref="P:Telerik.Framework.Web.WebControls.WebUITypeEditor.PropertySource" />
        /// the .ascx template can be overriden by setting this property.</remarks>
        public virtual ITemplate Template
        {
            get { return this.dialogTemplate; }
            set { this.dialogTemplate = value; }
        }

        /// <summary>
        /// Gets or sets the name of the provider.
        /// </summary>
        /// <value>The name of the provider.</value>
        [Category("Data")]
        public string ProviderName
        {
            get { return this.providerName; }
            set { this.providerName = value; }
        }

        //Selected parameters
        
        /// <summary>
        /// Gets or sets the assembly qualified name of the object from where the data will be extracted.
        /// </summary>
        /// <value>The assembly qualified name of the strategy.</value>
        public string TypeName
        {
            get { return this.typeName; }
            set { this.typeName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the strategy method that should be called for selected strings.
        /// </summary>
        /// <value>The name of the selected method.</value>
        public string SelectedMethod
        {
            get { return this.selectedMethod; }
            set { this.selectedMethod = value; }
        }

        /// <summary>
        /// Gets the collection of parameters that should be used when calling the selected method.
        /// </summary>
        /// <value>The selected parameters.</value>
        public ParameterCollection SelectedParameters
        {
            get
            {
                if (this.parameters == null) this.parameters = new ParameterCollection();
                return this.parameters;
            }
        }

        /// <summary>
        /// Gets or sets the manager instance.
        /// </summary>
        /// <value>The manager.</value>
        public object Manager
        {
            get { return this.manager; }
            set { this.manager = value; }
        }

        /// <summary>
        /// Gets or sets the text that is shown for the "Select all" item.
        /// </summary>
        /// <value>The select all items text.</value>
        public string SelectAllItemsText
        {
            get
            {
                object value = this.ViewState["SelectAllItemsText"];
                if (value != null) return (string)value;
                return string.Empty;
            }
            set { this.ViewState["SelectAllItemsText"] = value; }
        }

        /// <summary>
        /// Gets or sets the text that is shown for the "Select specific items" item.
        /// </summary>
        /// <value>The select specific items text.</value>
        public string SelectSpecificItemsText
        {
            get
            {
                object value = this.ViewState["SelectSpecificItemsText"];
                if (value != null) return (string)value;
                return string.Empty;
            }
            set { this.ViewState["SelectSpecificItemsText"] = value; }
        }

        /// <summary>
        /// Gets or sets the text that is shown when there are no items in the list.
        /// </summary>
        /// <value>The empty message.</value>
        public string EmptyMessage
        {
            get
            {
                object value = this.ViewState["EmptyMessage"];
                if (value != null) return (string)value;
                return string.Empty;
            }
            set { this.ViewState["EmptyMessage"] = value; }
        }

        #region Protected Methods

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        protected virtual PropertySelectorContainer Container
        {
            get { return this.container; }
        }
        #endregion

        #region Overriden methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Control state is saved even with view state off, so the provider and the selection
            // survive postbacks either way.
            if (this.Page!=null) this.Page.RegisterRequiresControlState(this);
        }
   
        /// <summary>
        /// The begin and end tags are left empty so the editor adds no wrapper element around the
        /// template markup.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// The order must match SaveControlState: index 0 is the provider name and index 1 is the
        /// selected list.
        /// </summary>
        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                object[] state = (object[])savedState;

                 this.providerName = (string)state[0];
                 this.selectedStrings = (List<string>)state[1];
            }
        }

        protected override object SaveControlState()
        {
            return new object[] { this.providerName, this.selectedStrings };
        }

        /// <summary>
        /// The container comes from the template and the data source is added to it before the
        /// repeater gets its DataSourceID. The ID lookup is resolved within the same naming
        /// container.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();
            this.InitializeTemplate();

            // After this point, UpdateSelectedStrings and SetSelectedListItem can assume a
            // non-null list.
            if (this.selectedStrings == null) this.selectedStrings = new List<string>();

            ObjectDataSource dataSource = new ObjectDataSource();
            dataSource.ID = "SelectorDataSource";
            dataSource.TypeName = this.typeName;
            dataSource.SelectMethod = this.selectedMethod;

            // The same Parameter instances are added to each new data source; they are not copied.
            foreach (Parameter parameter in this.SelectedParameters) dataSource.SelectParameters.Add(parameter);

            // The data source uses Manager as its instance instead of constructing TypeName
            // itself.
            dataSource.ObjectCreating += new ObjectDataSourceObjectEventHandler(this.DataSource_ObjectCreating);
            this.container.TemplateContainer.Controls.Add(dataSource);

            // The template's list must hold at least two items: index 0 means "all" and index 1
            // means "specific".
            if (this.container.List!=null)
            {
                this.container.List.Items[0].Text = this.SelectAllItemsText;
                this.container.List.Items[1].Text = this.SelectSpecificItemsText;
                

                this.SetSelectedListItem();
                this.container.List.SelectedIndexChanged += new EventHandler(this.List_SelectedIndexChanged);
            }

            // With no select method the repeater stays unbound, shows no items, and the empty
            // message appears.
            if (!string.IsNullOrEmpty(dataSource.SelectMethod))
            {
                this.container.RepeaterControl.DataSourceID = dataSource.ID;
            }

            this.Controls.Add(this.container);
        }
              
        /// <summary>
        /// The empty-message toggle runs at render time, after data binding, so Items.Count
        /// reflects the bound rows.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (this.container.EmptyHolder!=null && this.container.EmptyMessage!=null)
            {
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
        #endregion 
     
        #region Methods

        /// <summary>
        /// Creates the property selector container.
        /// </summary>
        protected virtual PropertySelectorContainer CreatePropertySelectorContainer()
        {
            return new PropertySelectorContainer(this);
        }
       
        /// <summary>
        /// Initializes the template.
        /// </summary>
        protected virtual void InitializeTemplate()
        {
            this.container = this.CreatePropertySelectorContainer();
            // A Template set by the caller is used; otherwise it is loaded from TemplatePath.
            if (this.dialogTemplate == null) this.dialogTemplate = ControlUtils.GetTemplate<DefaultDialogTemplate>(this.TemplatePath);
            this.dialogTemplate.InstantiateIn(this.container);
        }

        /// <summary>
        /// Returns the value of the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        protected virtual string GetItemValue(object item)
        {
            return string.Empty;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A selection with one or more strings selects "specific" (1). A null or empty selection
        /// selects "all" (0).
        /// </summary>
        private void SetSelectedListItem()
        {
            this.container.List.ClearSelection();

            int index = 0;
            if (this.selectedStrings!=null && this.selectedStrings.Count>0)
            {
                index = 1;
            }

            this.container.List.Items[index].Selected = true;
        }

        /// <summary>
        /// Updates the selected strings.
        /// </summary>
        private void UpdateSelectedStrings()
        {
            // Only data rows are read, not header, footer or separator rows. Checked values are
            // added without duplicates and unchecked values are removed. Values not shown in the
            // repeater are kept as they were.
            if (this.container.RepeaterControl != null)
            {
                foreach (RepeaterItem item in this.container.RepeaterControl.Items)
                {
                    if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
                    {
                        CheckBox check = (CheckBox)item.FindControl("selectedCheckbox");

                        if (check == null) throw new Exception(string.Format(Telerik.Cms.Web.UI.Resources.Messages.CannotFindControl, "selectedCheckbox", "repeater ItemTemplate"));

                        // Checkboxes without a StringValue attribute take no part in the
                        // selection.
                        if (check.Attributes["StringValue"] != null)
                        {
                            string value = check.Attributes["StringValue"];

                            if (check.Checked)
                            {
                                if (!selectedStrings.Contains(value))
                                {
                                    this.selectedStrings.Add(value);
                                }
                            }
                            else
                            {
                                if (this.selectedStrings.Contains(value))
                                {
                                    this.selectedStrings.Remove(value);
                                }
                            }                           
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the checkboxes are cleared here. selectedStrings is updated from them the next time
        /// Value is read.
        /// </summary>
        private void ClearSelectedStrings()
        {
            if (this.container.RepeaterControl != null)
            {
                foreach (RepeaterItem item in this.container.RepeaterControl.Items)
                {
                    if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
                    {
                        CheckBox check = (CheckBox)item.FindControl("selectedCheckbox");

                        if (check == null) throw new Exception(string.Format(Telerik.Cms.Web.UI.Resources.Messages.CannotFindControl, "selectedCheckbox", "repeater ItemTemplate"));

                        if (check.Checked)
                            check.Checked = false;
                    }
                }
            }
        }

        #endregion
     
        #region Event handlers

        /// <summary>
        /// Choosing "all" disables the panel and unticks every box, so the next read of Value
        /// yields an empty selection.
        /// </summary>
        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.container.Panel.Enabled = ((ListControl)sender).Items[1].Selected;
            if (this.container.Panel.Enabled == false)
            {
                ClearSelectedStrings();
            }
        }       

        private void DataSource_ObjectCreating(object sender, ObjectDataSourceEventArgs e)
        {
            e.ObjectInstance = this.manager;
        }

        #endregion

        #region Inner classes
        protected class DefaultDialogTemplate : ITemplate
        {
            #region ITemplate Members

            public void InstantiateIn(Control container)
            {
                throw new NotImplementedException("Default template is not yet supported.");
            }

            #endregion
        }
    
        /// <summary>
        /// Holds the controls instantiated from the template. Panel and repeater are required and
        /// looked up lazily. List and the empty-message controls are optional.
        /// </summary>
        protected class PropertySelectorContainer : GenericContainer<BaseStringSelector>
        {
            #region Private fields
            bool optionalControlsLoadedImpl = false;

            private Repeater repeater;
            private ListControl list;
            private Panel panel;
            private PlaceHolder emptyMessageHolder;
            private ITextControl emptyMessage;
            #endregion

            #region Constructor
            public PropertySelectorContainer(BaseStringSelector owner) : base(owner) { }
            #endregion

            #region Properties

            public virtual Panel Panel
            {
                get
                {
                    if (this.panel==null)
                    {
                        this.panel = this.FindRequiredControl<Panel>("repeaterPanel");
                    }

                    return this.panel;
                }
            }

            /// <summary>
            /// Gets the repeater control.
            /// </summary>
            /// <value>The repeater control.</value>
            public virtual Repeater RepeaterControl
            {
                get
                {
                    if (this.repeater == null)
                    {
                        this.repeater = this.FindRequiredControl<Repeater>("repeater");
                    }

                    return this.repeater;
                }
            }

            /// <summary>
            /// Gets the list control.
            /// </summary>
            /// <value>The list.</value>
            public ListControl List
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.list;
                }
            }

            /// <summary>
            /// Gets the empty holder.
            /// </summary>
            /// <value>The empty holder.</value>
            public PlaceHolder EmptyHolder
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.emptyMessageHolder;
                }
            }

            /// <summary>
            /// Gets the empty message.
            /// </summary>
            /// <value>The empty message.</value>
            public ITextControl EmptyMessage
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.emptyMessage;
                }
            }
            #endregion

            /// <summary>
            /// Gets a value indicating whether the optional controls are loaded (performance optimization).
            /// </summary>
            /// <value><c>true</c> if optional controls loaded; otherwise, <c>false</c>.</value>
            protected bool OptionalControlsLoaded
            {
                get { return this.optionalControlsLoadedImpl; }
            }

            /// <summary>
            /// The optional lookups run once. A control added to the template after the first
            /// access is not picked up.
            /// </summary>
            protected virtual void LoadOptionalControls()
            {
                if (optionalControlsLoadedImpl== false)
                {
                    this.list = this.FindOptionalControl<ListControl>("list");
                    this.emptyMessageHolder = this.FindOptionalControl<PlaceHolder>("emptyMessageHolder");
                    // The text control is found by interface, so any ITextControl with ID
                    // "emptyMessage" works, such as a Label or a Literal.
                    this.emptyMessage = (ITextControl)FindControl(typeof(ITextControl), "emptyMessage", false);
                    this.optionalControlsLoadedImpl = true;
                }
            }
        }
        #endregion

    }
}
