using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Telerik.Framework.Web;
using System.ComponentModel;
using System.Web.Script.Serialization;
using Telerik.Cms.Web.UI.Resources;


namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// Lets the user select all items or specific items loaded through a web service.
    /// </summary>
    /// <typeparam name="K">The type of the selected values.</typeparam>
    public class ValueSelector<K> : CompositeControl, IScriptControl
    {
        #region Fields

        private string providerName;
        private ITemplate template;
        private ValueSelectorContainer container;
        /// <summary>
        /// Null until first read or a postback sets it; SelectedValues then reads the values back
        /// from the hidden field, which holds them from the last render, or turns null into an
        /// empty list, so callers never see null.
        /// </summary>
        private List<K> selectedValues;
        private ScriptManager scriptManager;
        private HiddenField selectedValuesField;

        #endregion

        #region Serialization properties

        /// <summary>
        /// Gets or sets the name of the provider.
        /// </summary>
        /// <value>The name of the provider.</value>
        public virtual string ProviderName
        {
            get { return this.providerName; }
            set { this.providerName = value; }
        }

        /// <summary>
        /// Gets or sets the web service path.
        /// </summary>
        /// <value>The web service path.</value>
        public virtual string WebServicePath
        {
            get
            {
                object value = this.ViewState["WebServicePath"];
                return (value == null) ? String.Empty : (string)value;
            }
            set
            {
                this.ViewState["WebServicePath"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the web service type.
        /// </summary>
        /// <value>The web service type.</value>
        public virtual Type WebServiceType
        {
            get
            {
                object value = this.ViewState["WebServiceType"];
                return (value == null) ? null : (Type)value;
            }
            set
            {
                this.ViewState["WebServiceType"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the selector target.
        /// </summary>
        /// <value>The selector target.</value>
        public virtual string SelectorTarget
        {
            get
            {
                object value = this.ViewState["SelectorTarget"];
                return (value == null) ? String.Empty : (string)value;
            }
            set
            {
                this.ViewState["SelectorTarget"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected values.
        /// </summary>
        /// <value>The selected values.</value>
        public List<K> SelectedValues
        {
            get
            {
                if (this.selectedValues == null)
                    this.selectedValues = (this.selectedValuesField == null || String.IsNullOrEmpty(this.selectedValuesField.Value)) ? new List<K>() : new JavaScriptSerializer().Deserialize<List<K>>(this.selectedValuesField.Value);
                return this.selectedValues;
            }
            set
            {
                this.selectedValues = value;
            }
        }

        /// <summary>
        /// Gets whether all values are selected.
        /// </summary>
        /// <value>true if all values are selected.</value>
        public bool SelectAllItems
        {
            get
            {
                // Child controls are created on demand so the radio button exists even when read
                // before the control renders.
                this.EnsureChildControls();
                return this.container.SelectAllItems.Checked;
            }
        }

        #endregion

        #region Container customization

        /// <summary>
        /// Path of the user control template.
        /// </summary>
        /// <value>The template path.</value>
        /// <remarks>if not set uses the default template.</remarks>
        public string TemplatePath
        {
            get
            {
                object value = this.ViewState["TemplatePath"];
                // Used when no path is set; Template loads this user control unless a template was
                // assigned directly.
                return (value == null) ? "~/Sitefinity/Admin/ControlTemplates/Selectors/ValueSelector.ascx" : (string)value;
            }
            set
            {
                this.ViewState["TemplatePath"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the template.
        /// </summary>
        /// <value>The template.</value>
        /// <remarks>If provided - Overrides the TemplatePath option</remarks>
        public ITemplate Template
        {
            get
            {
                // The loaded template is cached, so changing TemplatePath after the first read has
                // no effect.
                if (this.template == null)
                    this.template = ControlUtils.GetTemplate<ValueSelectorDefaultTemplate>(this.TemplatePath);
                return this.template;
            }
            set
            {
                this.template = value;
            }
        }

        /// <summary>
        /// mode selector text
        /// </summary>
        public virtual string SelectAllItemsText
        {
            get
            {
                object value = this.ViewState["SelectAllItemsText"];
                return (value == null) ? String.Empty : (string)value;
            }
            set
            {
                this.ViewState["SelectAllItemsText"] = value;
            }
        }

        /// <summary>
        /// mode selector text
        /// </summary>
        public virtual string SelectSpecificItemsText
        {
            get
            {
                object value = this.ViewState["SelectSpecificItemsText"];
                return (value == null) ? String.Empty : (string)value;
            }
            set
            {
                this.ViewState["SelectSpecificItemsText"] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether 
        /// You are allowed to select multiple items or not. Default is true.
        /// </summary>
        /// <value>true</value>
        public virtual bool AllowMultipleChoice
        {
            get
            {
                object obj = this.ViewState["AllowMultipleChoice"];
                // A missing view state entry counts as true.
                return (obj == null) || (bool)obj;
            }
            set
            {
                this.ViewState["AllowMultipleChoice"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the load count of items to be retreived per web services call.
        /// </summary>
        /// <value>The load count of items to be retreived per web services call.</value>
        public virtual int LoadCount
        {
            get
            {
                object obj = this.ViewState["LoadCount"];
                // Sent to the client script as loadCount; 20 items per service call when not set.
                return (obj == null) ? 20 : (int)obj;
            }
            set
            {
                this.ViewState["LoadCount"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the loading text. Default is the localized loading message.
        /// </summary>
        /// <value>The loading text.</value>
        public virtual string LoadingText
        {
            get
            {
                object obj = this.ViewState["LoadingText"];
                // The localized message is read on each access unless a value has been set.
                return (obj == null) ? Messages.Loading : (string)obj;
            }
            set
            {
                this.ViewState["LoadingText"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Image URL of the image above the loading text.
        /// </summary>
        /// <value>The Image URL of the image above the loading text.</value>
        public virtual string LoadingImageUrl
        {
            get
            {
                object obj = this.ViewState["LoadingImageUrl"];
                return (obj == null) ? String.Empty : (string)obj;
            }
            set
            {
                this.ViewState["LoadingImageUrl"] = value;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Handles the <see cref="E:PreRender"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            if (!this.DesignMode)
            {
                this.scriptManager = ScriptManager.GetCurrent(this.Page);
                // Script registration and service proxies both need the page's ScriptManager, so
                // rendering cannot go on without one.
                if (this.scriptManager == null) throw new HttpException("ScriptManager control must be placed on this page!");

                scriptManager.RegisterScriptControl<ValueSelector<K>>(this);

                // The script proxy needs a service path, so an empty path fails the request here
                // instead of breaking on the client.
                if (String.IsNullOrEmpty(this.WebServicePath)) throw new Exception("WebServicePath for this control must be specified!");
                ServiceReference serviceReference = new ServiceReference();
                serviceReference.Path = this.WebServicePath;
                scriptManager.Services.Add(serviceReference);

                // An empty list means "all items": the values are serialized into the hidden field
                // only when some exist, and the matching radio button is checked so the server
                // state agrees with the selectedMode sent to the client.
                if (this.SelectedValues.Count > 0)
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // Example: for K as int and values 3 and 7 the field holds "[3,7]", the same
                    // JSON that is read back on postback.
                    this.selectedValuesField.Value = serializer.Serialize(SelectedValues);
                    this.container.SelectSpecificItems.Checked = true;
                }
                else
                {
                    // An emptied list empties the field too, so no old values are read back.
                    this.selectedValuesField.Value = String.Empty;
                    this.container.SelectAllItems.Checked = true;
                }
            }

            base.OnPreRender(e);
        }

        /// <summary>
        /// Handles the <see cref="E:Render"/> event.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Web.UI.HtmlTextWriter"/> that receives the rendered output.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // scriptManager is set only in OnPreRender, so Render relies on PreRender having run
            // first outside design mode.
            if (!this.DesignMode) scriptManager.RegisterScriptDescriptors(this);
            base.Render(writer);
        }
        /// <summary>
        /// Creates the child controls.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.container = new ValueSelectorContainer();
            // The template must create the controls with IDs selectAllItems, selectSpecificItems,
            // availableItemsPanel and availableItemsList; the container's getters require them and
            // are read just below and in GetScriptDescriptors.
            this.Template.InstantiateIn(this.container);

            this.container.SelectAllItems.CheckedChanged += new EventHandler(Mode_CheckedChanged);
            this.container.SelectSpecificItems.CheckedChanged += new EventHandler(Mode_CheckedChanged);
            this.container.SelectAllItems.Text = this.SelectAllItemsText;
            this.container.SelectSpecificItems.Text = this.SelectSpecificItemsText;

            // Hidden field carrying the selected values as JSON; its client ID is passed to the
            // client script as selectedValuesId.
            this.selectedValuesField = new HiddenField();
            this.selectedValuesField.ID = "selectedValues";
            // ValueChanged fires only on a postback whose posted value differs from the last
            // rendered one.
            this.selectedValuesField.ValueChanged += new EventHandler(selectedValuesField_ValueChanged);
            this.container.Controls.Add(selectedValuesField);

            this.Controls.Add(container);
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Handles the ValueChanged event of the selectedValuesField control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void selectedValuesField_ValueChanged(object sender, EventArgs e)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // The client writes a JSON array of K into the hidden field; a value that does not
            // parse as List<K> throws here.
            this.SelectedValues = serializer.Deserialize<List<K>>(this.selectedValuesField.Value);
            // Changed is raised once for a new list and again for each mode radio button that
            // changes, so one postback can raise it several times.
            this.OnChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Handles the CheckedChanged event of the Mode control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Mode_CheckedChanged(object sender, EventArgs e)
        {
            this.OnChanged(EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Occurs when [changed].
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Raises the <see cref="E:Changed"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnChanged(EventArgs e)
        {
            if (this.Changed != null) this.Changed(this, e);
        }

        #region IScriptControl Members

        /// <summary>
        /// Gets the script descriptors.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            ScriptBehaviorDescriptor descriptor = new ScriptBehaviorDescriptor("TelerikCmsWebUI.ValueSelector", this.ClientID);

            descriptor.AddProperty("selectAllItemsId", this.container.SelectAllItems.ClientID);
            descriptor.AddProperty("selectSpecificItemsId", this.container.SelectSpecificItems.ClientID);
            descriptor.AddProperty("availableItemsPanelId", this.container.AvailableItemsPanel.ClientID);
            descriptor.AddProperty("availableItemsListId", this.container.AvailableItemsList.ClientID);

            descriptor.AddProperty("selectedValuesId", this.selectedValuesField.ClientID);

            // 0 selects all items and 1 specific items, the same rule OnPreRender uses to check
            // the radio buttons.
            descriptor.AddProperty("selectedMode", (this.SelectedValues.Count == 0) ? 0 : 1);
            descriptor.AddProperty("allowMultipleChoice", this.AllowMultipleChoice);
            descriptor.AddProperty("loadCount", this.LoadCount);

            descriptor.AddProperty("loadingText", this.LoadingText);
            // ResolveClientUrl turns an app-relative path such as "~/img/x.gif" into one the
            // browser can load.
            descriptor.AddProperty("loadingImageUrl", this.ResolveClientUrl(this.LoadingImageUrl));

            descriptor.AddProperty("providerName", this.ProviderName);

            descriptor.AddProperty("selectorTarget", this.SelectorTarget);

            // WebServiceType must be set; a null type throws here during Render.
            string serviceProxy = this.WebServiceType.FullName;
            // AddScriptProperty emits the name as a script expression, not a string, so the client
            // gets a reference to the generated proxy object of that full type name.
            descriptor.AddScriptProperty("serviceProxy", serviceProxy);

            return new ScriptDescriptor[] { descriptor };
        }

        /// <summary>
        /// Gets the script references.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ScriptReference> GetScriptReferences()
        {
            ScriptReference reference = new ScriptReference();
            // The script is an embedded resource, so the assembly and resource names must match
            // the build.
            reference.Assembly = "Telerik.Cms.Web.UI";
            reference.Name = "Telerik.Cms.Web.UI.Resources.TelerikCmsWebUI.js";

            return new ScriptReference[] { reference };
        }

        #endregion

        #region Inner classes

        private class ValueSelectorDefaultTemplate : ITemplate
        {
            #region ITemplate Members

            /// <summary>
            /// Builds nothing, so it acts only as the fallback type given to
            /// ControlUtils.GetTemplate.
            /// </summary>
            public void InstantiateIn(Control container)
            {
            }


            #endregion
        }

        /// <summary>
        /// Looks up the template's named controls on first use and caches them; the true argument
        /// passed to GetControl marks each one as required.
        /// </summary>
        private class ValueSelectorContainer : GenericContainer
        {
            #region Fields

            private RadioButton selectAllItems;
            private RadioButton selectSpecificItems;
            private HtmlGenericControl availableItemsPanel;
            private HtmlGenericControl availableItemsList;
            #endregion

            /// <summary>
            /// Gets the SelectAllItems radio button.
            /// </summary>
            /// <value>The SelectAllItems radio button.</value>
            public RadioButton SelectAllItems
            {
                get
                {
                    if (this.selectAllItems == null)
                        this.selectAllItems = this.GetControl<RadioButton>("selectAllItems", true);
                    return this.selectAllItems;
                }
            }

            /// <summary>
            /// Gets the SelectSpecificItems radio button.
            /// </summary>
            /// <value>The SelectSpecificItems radio button.</value>
            public RadioButton SelectSpecificItems
            {
                get
                {
                    if (this.selectSpecificItems == null)
                        this.selectSpecificItems = this.GetControl<RadioButton>("selectSpecificItems", true);
                    return this.selectSpecificItems;
                }
            }

            /// <summary>
            /// Gets the AvailableItemsPanel panel.
            /// </summary>
            /// <value>The AvailableItemsPanel panel.</value>
            public HtmlGenericControl AvailableItemsPanel
            {
                get
                {
                    if (this.availableItemsPanel == null)
                        this.availableItemsPanel = this.GetControl<HtmlGenericControl>("availableItemsPanel", true);
                    return this.availableItemsPanel;
                }
            }

            /// <summary>
            /// Gets the AvailableItemsList list.
            /// </summary>
            /// <value>The AvailableItemsList list.</value>
            public HtmlGenericControl AvailableItemsList
            {
                get
                {
                    if (this.availableItemsList == null)
                        this.availableItemsList = this.GetControl<HtmlGenericControl>("availableItemsList", true);
                    return this.availableItemsList;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// A name and value pair offered by a selector.
    /// </summary>
    public struct SelectorValueItem
    {
        private string itemName;
        private string itemValue;

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        /// <value>The name of the item.</value>
        public string ItemName
        {
            get
            {
                return this.itemName;
            }
        }

        /// <summary>
        /// Gets the value of the item.
        /// </summary>
        /// <value>The value of the item to insert into the form hidden field.</value>
        public string ItemValue
        {
            get
            {
                return this.itemValue;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectorValueItem"/> structure.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="itemValue">The value to serialize as item value.</param>
        public SelectorValueItem(string itemName, string itemValue)
        {
            this.itemName = itemName;
            this.itemValue = itemValue;
        }
    }
}
