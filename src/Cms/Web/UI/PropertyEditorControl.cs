using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.HtmlControls;
using Telerik.Cms;
using Telerik.Cms.Web.UI.Resources;
using Telerik.Utilities;
using System.Drawing.Design;
using System.Collections;
using Telerik.Cms.Web.UI.Design;
using System.Reflection;
using Telerik.Framework.Web;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// The event args for the <see cref="PropertyEditorDialog.PropertyChanged"/> event.
    /// </summary>
    public class PropertyValueChangedEventArgs : EventArgs
    {
        #region Properties and fields
        private object propertyValue;
        private string propertyName;
        IDictionary<string, object> dependentProps;

        /// <summary>
        /// Creates a new instance of the <see cref="PropertyValueChangedEventArgs"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        public PropertyValueChangedEventArgs(string propertyName, object propertyValue)
        {
            this.propertyName = propertyName;
            this.propertyValue = propertyValue;
        }

        /// <summary>
        /// dependentProperties is stored as the same dictionary the editor holds, so it carries the
        /// values the editor wrote into it.
        /// </summary>
        public PropertyValueChangedEventArgs(string propertyName, object propertyValue, IDictionary<string, object> dependentProperties)
        {
            this.propertyName = propertyName;
            this.propertyValue = propertyValue;
            this.dependentProps = dependentProperties;
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName
        {
            get
            {
                return propertyName;
            }
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <value>The property value.</value>
        public object PropertyValue
        {
            get
            {
                return propertyValue;
            }
        }

        /// <summary>
        /// Gets the dependent properties.
        /// </summary>
        /// <value>The dependent properties.</value>

        public IDictionary<string, object> DependentProperties
        {
            get
            {
                return dependentProps;
            }
        }
        #endregion
    }

    /// <summary>
    /// A dialog control that hosts various property editors for visual property editing.
    /// </summary>
    [ToolboxData("<{0}:PropertyEditorDialog runat=\"server\"></{0}:PropertyEditorDialog>")]
    public class PropertyEditorDialog : CompositeControl
    {
        #region Fields
        private static readonly object propertyChangedEventKey = new Object();

        /// <summary>
        /// Only typeName and propertyName go into control state. data and typeContainer must be
        /// passed to Show again on each request that needs them.
        /// </summary>
        string typeName;
        object typeContainer;
        string propertyName;
        object data;
        IWebUITypeEditor editorControl;
        ITemplate template;
        Container container;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the property currently being edited.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName
        {
            get
            {
                return this.propertyName;
            }
        }

        [TemplateContainer(typeof(PropertyEditorDialog),BindingDirection.TwoWay)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false),
        DefaultValue(null)]
        public ITemplate ItemTemplate
        {
            get
            {
                return this.template;
            }
            set
            {
                this.template = value;
            }
        }

        public object TypeContainer
        {
            get
            {
                return this.typeContainer;
            }
            set
            {
                this.typeContainer = value;
            }
        }
        #endregion

        /// <summary>
        /// Creates a new instance of a property editor dialog.
        /// </summary>
        public PropertyEditorDialog()
        {

        }

        #region Public methods

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="typeName">Name of the type.</param>
        public void Show(string propertyName, string typeName)
        {
            // No data is passed to the editor.
            Show(propertyName, typeName, null);
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="data">The data.</param>
        public void Show(String propertyName, string typeName, object data)
        {
            Show(propertyName, typeName, data, null);
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="data">The data.</param>
        public void Show(String propertyName, string typeName, object data,object typeContainer)
        {
            this.propertyName = propertyName;
            this.typeName = typeName;
            this.data = data;
            this.typeContainer = typeContainer;
            // The rebuild builds a new editor instance with the new type and data.
            this.ChildControlsCreated = false;
        }

        /// <summary>
        /// Hides the dialog.
        /// </summary>
        public void Hide()
        {
            // Clearing typeName makes CreateChildControls render nothing, which closes the dialog.
            this.typeName = null;
            this.propertyName = null;
            this.ChildControlsCreated = false;
        }
        #endregion

        #region Overrides
        public override void RenderBeginTag(HtmlTextWriter writer) { }
        public override void RenderEndTag(HtmlTextWriter writer) { }

        /// <summary>
        /// Raises the System.Web.UI.Control.Init event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (this.Page != null)
            {
                this.Page.RegisterRequiresControlState(this);
            }
        }

        /// <summary>
        /// Initializes control state from state previously read with <see cref="SaveControlState"/>.
        /// Call this method only the first time during the page life cycle if you are
        /// restoring control state to a control declared in the page template.
        /// If you are restoring control state to a dynamically created control, call this
        /// method every time the page posts back to the server until the control
        /// no longer exists.
        /// </summary>
        /// <param name="savedState">An object that represents control state to be restored</param>
        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                // Indexes match the order written in SaveControlState.
                object[] controlState = (object[])savedState;

                this.typeName = (string)controlState[0];
                this.propertyName = (string)controlState[1];

            }
        }

        /// <summary>
        /// Saves the state specific to the control to be restored later in the <see cref="LoadControlState"/>.
        /// </summary>
        /// <returns>
        /// An object containing control state, or null if control state is not being used.
        /// </returns>
        protected override object SaveControlState()
        {
            return new object[] { this.typeName, this.propertyName };
        }

        /// <summary>
        /// Creates the child controls.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();
            // No type means the dialog is hidden, and no container or editor is created.
            if (String.IsNullOrEmpty(this.typeName))
            {
                return;
            }

            this.container = new Container(this);

            // Use default template if no custom is provided
            if (this.template == null)
            {
                // The default template is kept in the field, so later rebuilds reuse it.
                this.template = new DefaultTemplate();
            }
            // The template has to be instantiated before the editor is created, because the editor
            // is placed inside its editorContainer.
            this.template.InstantiateIn(this.container);

            // Instantiate editor
            this.editorControl = this.GetEditor();

            // Place editor control in the container
            this.container.EditorContainer.Controls.Add((Control)this.editorControl);

            // Update the title of the editor
            if (this.container.Title != null)
            {
                string title = this.editorControl.Title;
                if (String.IsNullOrEmpty(title))
                    title = this.propertyName;

                this.container.Title.Text = title;
            }

            // Update buttons
            if (this.container.CancelButton != null)
            {
                // Close and Cancel share one command, and Button_Command only hides the dialog for
                // it.
                this.container.CancelButton.CommandName = "Cancel";
                this.container.CancelButton.Command += new CommandEventHandler(this.Button_Command);
            }

            if (this.container.CloseButton != null)
            {
                this.container.CloseButton.CommandName = "Cancel";
                this.container.CloseButton.Command += new CommandEventHandler(this.Button_Command);
            }

            if (this.container.SubmitButton != null)
            {
                this.container.SubmitButton.CommandName = "Submit";
                this.container.SubmitButton.Command += new CommandEventHandler(this.Button_Command);
            }

            // Hide command holder if the editor is auto-select
            if (this.container.CommandsHolder != null)
            {
                // Auto-select editors report through ValueChanged, so there is nothing to submit
                // and the buttons are hidden.
                this.container.CommandsHolder.Visible = !this.editorControl.AutoSelect;
            }

            // The container is added before the value is assigned, so the editor is already in the
            // page tree when it receives data.
            this.Controls.Add(this.container);

            // Initialize the data of the control, if it is passed
            if (this.data != null)
            {
                this.editorControl.Value = this.data;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.PreRender"/> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Add a link to the required stylesheet
            if (this.Page != null)
            {
                HtmlLink dialogStyles = new HtmlLink();
                dialogStyles.Attributes.Add("rel", "Stylesheet");
                dialogStyles.Attributes.Add("type", "text/css");
                // Added on every PreRender. This requires the page to have a server-side head,
                // because Page.Header must not be null.
                dialogStyles.Href = "~/Sitefinity/Admin/Themes/Default/PropertyDlg.css";

                this.Page.Header.Controls.Add(dialogStyles);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Resolves typeName either as a user control path ending in .ascx or as a type name. It
        /// wires the editor to this dialog and fills in the editor's dependent property values from
        /// typeContainer.
        /// </summary>
        private IWebUITypeEditor GetEditor()
        {
            
            IWebUITypeEditor editor = null;
            if (!String.IsNullOrEmpty(this.typeName))
            {
                // resolve the selected file editor
                if (typeName.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase))
                {
                    editor = (IWebUITypeEditor)Page.LoadControl(typeName);
                }
                else
                {
                    // Passes true to throw on failure, so an unknown type name ends the request
                    // instead of giving a null editor.
                    Type editorType = TypeResolutionService.ResolveType(typeName, true, false);
                    editor = (IWebUITypeEditor)Page.LoadControl(editorType, null);
                }

                editor.TypeContainer = this.typeContainer;
                editor.HostControl = this;
                editor.ValueChanged += new EventHandler<ValueChangedEventArgs>(this.TypeEditor_ValueChanged);

                // copy the dependent properties from the type container if such exists
                // this step is required to prepare the objects that will be notified
                // on post back.
                if (editor is IControlPropertyEditor &&
                    typeContainer != null)
                {
                    IControlPropertyEditor controlEditor = (IControlPropertyEditor)editor;
                    if (controlEditor.DependentProperties.Count > 0)
                    {
                        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this.typeContainer);

                        // The keys are copied first, because the dictionary is written to inside
                        // the loop.
                        List<string> keys = new List<string>(controlEditor.DependentProperties.Keys);
                        foreach (string key in keys)
                        {
                            PropertyDescriptor pd = properties.Find(key, false);
                            if (pd == null)
                            {
                                // Every dependent property the editor asks for has to exist on the
                                // container; a missing one fails fast.
                                throw new PropertyRequiredException(key, this.typeContainer.GetType().Name);
                            }
                            else
                            {
                                controlEditor.DependentProperties[key] = pd.GetValue(this.typeContainer);
                            }
                        }
                    }
                }
            }
            return editor;
        }

        /// <summary>
        /// Clicks the handler for the Button CommandEvent.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        void Button_Command(object sender, CommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Cancel":
                    break;
                case "Submit":
                    // Submit reads the value the editor holds at the time of the click and raises
                    // PropertyChanged. Cancel raises nothing.
                    object propertyValue = this.editorControl.Value;
                    PropertyValueChangedEventArgs args;

                    if (this.editorControl is IControlPropertyEditor)
                    {
                        args = new PropertyValueChangedEventArgs(propertyName, propertyValue, ((IControlPropertyEditor)this.editorControl).DependentProperties);
                    }
                    else
                    {
                        args = new PropertyValueChangedEventArgs(propertyName, propertyValue);
                    }
                    this.OnPropertyChanged(args);
                    break;
            }
            // The dialog is hidden after any command, including unknown ones.
            this.Hide();
        }

        void TypeEditor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Only auto-select editors commit when the value changes. Other editors wait for
            // Submit.
            if (this.editorControl.AutoSelect)
            {
                object propertyValue = this.editorControl.Value;
                PropertyValueChangedEventArgs args;

                if (this.editorControl is IControlPropertyEditor)
                {
                    args = new PropertyValueChangedEventArgs(propertyName, propertyValue, ((IControlPropertyEditor)this.editorControl).DependentProperties);
                }
                else
                {
                    args = new PropertyValueChangedEventArgs(propertyName, propertyValue);
                }
                this.OnPropertyChanged(args);
                this.Hide();
            }
        }
        #endregion

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PropertyValueChangedEventArgs"/> that contains the event data.</param>
        protected virtual void OnPropertyChanged(PropertyValueChangedEventArgs e)
        {
            PropertyValueChangedEventHandler handler = (PropertyValueChangedEventHandler)this.Events[propertyChangedEventKey];
            if (handler != null)
                handler(this, e);
        }

        #region PropertyChanged event
        /// <summary>
        /// Occurs when the value of the property that is being edited is changed.
        /// </summary>
        [Category("Action")]
        public event PropertyValueChangedEventHandler PropertyChanged
        {
            add
            {
                this.Events.AddHandler(propertyChangedEventKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(propertyChangedEventKey, value);
            }
        }
        #endregion

        #region DefaultTemplate

        private class DefaultTemplate : ITemplate
        {
            #region ITemplate Members
            /// <summary>
            /// When implemented by a class, defines the <see cref="T:System.Web.UI.Control"/> object that child controls and templates belong to. These child controls are in turn defined within an inline template.
            /// </summary>
            /// <param name="container">The <see cref="T:System.Web.UI.Control"/> object to contain the instances of controls from the inline template when the template is instantiated.</param>
            public void InstantiateIn(Control container)
            {
                // Cover element
                HtmlGenericControl coverDiv = new HtmlGenericControl("div");
                // Full-page cover element behind the dialog. Its styling comes from
                // PropertyDlg.css.
                coverDiv.Attributes.Add("class", "coverDiv");
                container.Controls.Add(coverDiv);

                // Child dialog container control
                // This control will haold the actual editor controls
                HtmlGenericControl dialog = new HtmlGenericControl("div");
                dialog.Attributes.Add("class", "Dialog");
                container.Controls.Add(dialog);

                // Add close button to the dialog
                LinkButton closeButton = new LinkButton();
                // These IDs must match the ones Container searches for; each one is optional
                // except editorContainer.
                closeButton.ID = "closeButton";
                closeButton.Text = "Close";
                closeButton.Attributes.Add("class", "close");
                dialog.Controls.Add(closeButton);

                // Add title holder and Literal for the title
                HtmlGenericControl title = new HtmlGenericControl("h3");
                title.Attributes.Add("class", "title");
                dialog.Controls.Add(title);

                Literal titleControl = new Literal();
                titleControl.ID = "title";
                title.Controls.Add(titleControl);

                // Create the container for the editor controls
                HtmlGenericControl editorContainer = new HtmlGenericControl("fieldset");
                editorContainer.ID = "editorContainer";
                dialog.Controls.Add(editorContainer);

                // Add place holder to hold the command buttons
                PlaceHolder commandsHolder = new PlaceHolder();
                commandsHolder.ID = "commandsHolder";
                dialog.Controls.Add(commandsHolder);

                // Add the done button
                LinkButton doneButton = new LinkButton();
                doneButton.CssClass = "CmsButLeft ok";
                doneButton.ID = "submitButton";
                commandsHolder.Controls.Add(doneButton);

                // Add DONE text
                HtmlGenericControl doneStrong = new HtmlGenericControl("strong");
                doneStrong.Attributes.Add("class", "CmsButRight light");
                doneStrong.InnerText = Messages.DoneMessage;
                doneButton.Controls.Add(doneStrong);

                commandsHolder.Controls.Add(new LiteralControl("<span class=\"cmsorlbl\"> " + Messages.Or + " </span>"));

                // Add the cancel button
                LinkButton cancelButton = new LinkButton();
                cancelButton.ID = "cancelButton";
                cancelButton.Text = Messages.Cancel;
                cancelButton.Attributes.Add("class", "cmscclcmd");
                commandsHolder.Controls.Add(cancelButton);
            }
            #endregion
        }
        #endregion

        #region Container

        /// <summary>
        /// The container for the editors.
        /// </summary>
        class Container : GenericContainer<PropertyEditorDialog>
        {
            /// <summary>
            /// Container that finds the template's editor holder, title and buttons by ID.
            /// </summary>
            public Container(PropertyEditorDialog owner)
                : base(owner) { }

            #region Properties

            bool optionalLoaded;
            PlaceHolder commandsHolder;
            IButtonControl submitButton;
            IButtonControl cancelButton;
            IButtonControl closeButton;
            ITextControl title;
            Control editorContainer;

            /// <summary>
            /// Gets the container for the editor controls.
            /// </summary>
            /// <value>The editor container.</value>
            public Control EditorContainer
            {
                get
                {
                    if (this.editorContainer == null)
                    {
                        // Required: without an editor holder the editor has nowhere to go.
                        this.editorContainer = this.FindRequiredControl<Control>("editorContainer");
                    }
                    return this.editorContainer;
                }
            }

            /// <summary>
            /// Gets the place holder that will hold the command buttons.
            /// </summary>
            /// <value>The commands holder.</value>
            public PlaceHolder CommandsHolder
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.commandsHolder;
                }
            }

            /// <summary>
            /// Gets the submit button.
            /// </summary>
            /// <value>The submit button.</value>
            public IButtonControl SubmitButton
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.submitButton;
                }
            }

            /// <summary>
            /// Gets the cancel button.
            /// </summary>
            /// <value>The cancel button.</value>
            public IButtonControl CancelButton
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.cancelButton;
                }
            }

            /// <summary>
            /// Gets the close button.
            /// </summary>
            /// <value>The close button.</value>
            public IButtonControl CloseButton
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.closeButton;
                }
            }

            /// <summary>
            /// Gets the title control. 
            /// </summary>
            /// <value>The title.</value>
            public ITextControl Title
            {
                get
                {
                    this.LoadOptionalControls();
                    return this.title;
                }
            }

            private void LoadOptionalControls()
            {
                // The search runs once per container. Its results, including nulls, are cached,
                // and so the buttons are passed to BypassButtons only once.
                if (!this.optionalLoaded)
                {
                    this.commandsHolder = this.FindOptionalControl<PlaceHolder>("commandsHolder");
                    // These are cast to IButtonControl, so a template control with one of these
                    // IDs that does not implement it will throw here.
                    this.submitButton = (IButtonControl)this.FindOptionalControl<Control>("submitButton");
                    this.cancelButton = (IButtonControl)this.FindOptionalControl<Control>("cancelButton");
                    this.closeButton = (IButtonControl)this.FindOptionalControl<Control>("closeButton");
                    MonitorChanges.BypassButtons(submitButton);
                    MonitorChanges.BypassButtons(cancelButton);
                    MonitorChanges.BypassButtons(closeButton);
                    this.title = (ITextControl)this.FindOptionalControl<Control>("title");

                    this.optionalLoaded = true;
                }
            }
            #endregion
        }
        #endregion

        /// <exclude />
        public class PropertyRequiredException : Exception
        {
            public PropertyRequiredException(string propName, string controlType)
                : base(String.Format(Messages.RequiredPropertyNotFound, propName, controlType))
            { }
        }
    }
}
