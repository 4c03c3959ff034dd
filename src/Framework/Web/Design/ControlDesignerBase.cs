/*
 * Keeps a control that is being edited alive across postbacks without keeping the control itself.
 * On save, every browsable or persistable property whose converter handles strings goes into a
 * dictionary keyed by property name, and expandable properties become nested dictionaries. That
 * dictionary, the control's assembly-qualified type name and a property path are stored in control
 * state. On load the control is recreated from its type name if none is set, and only the values
 * that differ are written back. ControlDesigner adds a host object and a static lookup that finds
 * and creates the designer for a control type.
 */
namespace Telerik.Framework.Web.Design
{
    using System;
    using System.Web.UI;
    using System.ComponentModel;
    using Telerik.Cms.Web.UI;
    using System.Collections.Generic;
    using Telerik.Utilities;
    using Telerik.Web;

    public abstract class ControlDesignerBase : ViewModeControl<Control>
    {
        /// <summary>
        /// Keys for the Events list; they are compared by reference, so each handler list stays
        /// separate.
        /// </summary>
        private static readonly object EventPropertyChanged = new object();
        private static object EventCloseWindow = new object();

        #region Variables

        private Control designedControl;
        private string controlType;
        /// <summary>
        /// Each value is either an invariant string for a simple property or a nested dictionary of
        /// the same shape, for example {"Text": "Hi", "Style": {"Width": "10px"}}.
        /// </summary>
        private Dictionary<string, object> controlState = new Dictionary<string, object>();
        private string breadCrumbPath;

        #endregion

        
        #region Properties

        public string PropertyPath
        {
            get { return breadCrumbPath; }
            set { breadCrumbPath = value; }
        }

        public Control DesignedControl
        {
            get { return designedControl; }
            // A control that already has a parent is not edited directly. Its values are copied
            // into controlState, the reference is dropped, and LoadControl builds a new parentless
            // instance of the same type from them. That copy carries only the saved properties.
            set 
            { 
                designedControl = value;

                if (designedControl != null && designedControl.Parent != null)
                {
                    // already has a parent, cannot be designed; lets save a copy
                    SaveControl();
                    designedControl = null;
                    LoadControl();
                }

                // Children that already exist are rebuilt around the new control; otherwise the
                // normal CreateChildControls call picks it up later.
                if (ChildControlsCreated)
                {
                    RecreateChildControls();
                }
            }
        }

        protected override string AdditionalTemplateKey
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion

        #region Protected Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // A fresh dictionary on each request; LoadControlState runs after Init and replaces it
            // with the saved one on postback.
            this.controlState = new Dictionary<string, object>();

            if (this.Page != null)
            {
                // Registration is needed on every request, or SaveControlState and
                // LoadControlState are not called.
                Page.RegisterRequiresControlState(this);
            }
        }

        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                // The order of the array has to match SaveControlState: path, type name, then
                // property state.
                object[] savedValues = (object[])savedState;
                this.breadCrumbPath = (string)savedValues[0];
                this.controlType = (string)savedValues[1];
                this.controlState = (Dictionary<string, object>)savedValues[2];
                // This recreates the control from controlType when no control is set, so
                // DesignedControl is usable again after a postback.
                LoadControl();
            }
        }

        protected override object SaveControlState()
        {
            // The state is refreshed from the current control first; with no control set, the
            // previous type name and state are stored again unchanged.
            SaveControl();

            return new object[] { 
				this.breadCrumbPath, this.controlType, this.controlState
			};
        }

        #endregion

        #region Overridden Methods

        public virtual void SetProperty(object component, PropertyDescriptorCollection properties, string name, object value, out PropertyDescriptor desc)
        {
            // The name lookup is case-sensitive, and desc is handed back so the caller can see
            // which descriptor was written.
            desc = properties.Find(name, false);
            desc.SetValue(component, value);
        }

        public virtual string GetEditorType(PropertyDescriptor desc)
        {
            string type = string.Empty;

            // The result is the editor type name from WebEditorAttribute, or an empty string when
            // the property has none.
            WebEditorAttribute webEditorAttribute = (WebEditorAttribute)desc.Attributes[typeof(WebEditorAttribute)];

            if (webEditorAttribute != null)
            {
                type = webEditorAttribute.EditorTypeName;
            }

            return type;
        }

        /// <summary>
        /// Updates the one property of the control, by the editor which is generated according to its type, but may has some differences from the control
        /// </summary>
        /// <param name="ctrl">editor</param>
        /// <param name="component">control</param>
        public virtual void UpdateProperty(object ctrl, object component)
        {
            // The editor's ID has to equal the property name. A text control gives its Text, and a
            // check box gives "True" or "False". Any other editor leaves value null.
            string name = ((Control)ctrl).ID;
            string value = null;

            if (ctrl is ITextControl)
            {
                value = ((ITextControl)ctrl).Text;
            }
            else if (ctrl is ICheckBoxControl)
            {
                value = ((ICheckBoxControl)ctrl).Checked.ToString();
            }

            PropertyDescriptor prop = TypeDescriptor.GetProperties(component).Find(name, false);
            // Conversion or setter failures are logged and not rethrown. A name with no matching
            // property also ends in the log, because the call on the null descriptor is inside the
            // try.
            try
            {
                prop.SetValue(component, Telerik.Utilities.Reflection.ReflectionHelper.GetPropertyValueFromString(prop, value));
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }


        /// <summary>
        /// An empty hook for derived designers.
        /// </summary>
        public virtual void OnSaving()
        {
        }

        public virtual void Refresh()
        {
            // Marks the children as not created, so the next EnsureChildControls builds them
            // again.
            ChildControlsCreated = false;
        }

        #endregion
        

        #region Event Handling

        public event EventHandler<EventArgs> PropertyChanged
        {
            add { Events.AddHandler(EventPropertyChanged, value); }
            remove { Events.RemoveHandler(EventPropertyChanged, value); }
        }

        public event EventHandler<EventArgs> CloseWindow
        {
            add { Events.AddHandler(EventCloseWindow, value); }
            remove { Events.RemoveHandler(EventCloseWindow, value); }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// uses the Control State Mechanism for delegating all the existed property values to the hidden client state
        /// </summary>
        private void SaveControl()
        {
            if (designedControl != null)
            {
                // Clearing first stops values of a previously designed control from staying in the
                // dictionary. The type name is what LoadControl later needs to create the
                // instance.
                controlState.Clear();
                this.controlType = designedControl.GetType().AssemblyQualifiedName;
                SaveControl(designedControl, controlState);
            }
        }

        private void SaveControl(object component, Dictionary<string, object> state)
        {
            // saving property values
            if (component != null)
            {
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);
                // Only properties whose converter goes both to and from string are saved, because
                // they are stored as strings and parsed back.
                Type type = typeof(string);

                foreach (PropertyDescriptor prop in properties)
                {
                    CmsBrowsableAttribute browsable = (CmsBrowsableAttribute)prop.Attributes[typeof(CmsBrowsableAttribute)];
                    CmsPersistableAttribute persistable = (CmsPersistableAttribute)prop.Attributes[typeof(CmsPersistableAttribute)];

                    bool isBrowsable;

                    // A persistable property is saved even if it is not browsable.
                    if (persistable != null && persistable.Persistable)
                    {
                        isBrowsable = true;
                    }
                    else
                    {
                        isBrowsable = (browsable != null) ? browsable.Browsable : prop.IsBrowsable;
                    }


                    if (isBrowsable)
                    {
                        TypeConverter converter = null;

                        try
                        {
                            // Reading the converter can throw under restricted permissions; such
                            // properties are skipped rather than failing the whole save.
                            converter = prop.Converter;
                        }
                        catch (System.MethodAccessException)
                        {
                            continue;
                        }
                        catch (System.Security.SecurityException)
                        {
                            continue;
                        }

                        if (converter.CanConvertTo(type) && converter.CanConvertFrom(type))
                        {
                            // An expandable property is saved by recursing into its value, even
                            // when it is read-only, since its sub-properties can still be set.
                            if (converter.GetPropertiesSupported())
                            {
                                var propState = new Dictionary<string, object>();
                                SaveControl(prop.GetValue(component), propState);
                                state.Add(prop.Name, propState);
                            }
                            else
                            {
                                // A read-only simple property is skipped because it could not be
                                // restored.
                                if (!prop.IsReadOnly)
                                {
                                    // The invariant form keeps the stored text independent of the
                                    // request culture, so the round trip gives the same value.
                                    state.Add(prop.Name, converter.ConvertToInvariantString(prop.GetValue(component)));
                                }
                            }
                        }
                    }
                }
            }
        }

        private void LoadControl()
        {
            // With no type name there is nothing to restore.
            if (this.controlType != null)
            {
                if (this.designedControl == null)
                {
                    // A new instance is created only when none is set, as after a postback; an
                    // existing control just gets the values.
                    Type type = TypeResolutionService.ResolveType(this.controlType);
                    this.designedControl = (Control)Activator.CreateInstance(type);
                }

                LoadControl(designedControl, controlState);
            }
        }

        private void LoadControl(object component, Dictionary<string, object> state)
        {
            // load
            if (component != null && state != null)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);

                foreach (PropertyDescriptor prop in properties)
                {
                    CmsBrowsableAttribute browsable = (CmsBrowsableAttribute)prop.Attributes[typeof(CmsBrowsableAttribute)];
                    CmsPersistableAttribute persistable = (CmsPersistableAttribute)prop.Attributes[typeof(CmsPersistableAttribute)];

                    // The same properties as SaveControl saves: persistable ones, then by the CMS
                    // browsable attribute when present, else by the standard browsable setting.
                    if ((persistable != null && persistable.Persistable) || ((browsable != null) ? browsable.Browsable : prop.IsBrowsable))
                    {
                        TypeConverter converter = null;

                        try
                        {
                            converter = prop.Converter;
                        }
                        catch (System.MethodAccessException)
                        {
                            continue;
                        }
                        catch (System.Security.SecurityException)
                        {
                            continue;
                        }

                        // Loading needs conversion from string only, while saving needs both
                        // directions, so every saved simple property passes this test.
                        if (converter.CanConvertFrom(typeof(string)))
                        {
                            if (converter.GetPropertiesSupported())
                            {
                                // An expandable property that was not saved has no nested state
                                // and is left as it is.
                                object nested;
                                state.TryGetValue(prop.Name, out nested);
                                LoadControl(prop.GetValue(component), (Dictionary<string, object>)nested);
                            }
                            else
                            {
                                object value;
                                if (!(prop.IsReadOnly) && state.TryGetValue(prop.Name, out value))
                                {
                                    var newValue = (string)value;
                                    // Both sides are compared as invariant strings, so the setter
                                    // runs only for values that differ from the control's current
                                    // value.
                                    var oldValue = converter.ConvertToInvariantString(prop.GetValue(component));
                                    if (newValue != oldValue)
                                    {
                                        // Parsing goes through the same helper as UpdateProperty,
                                        // so stored strings and edited strings are read the same
                                        // way.
                                        prop.SetValue(component, Telerik.Utilities.Reflection.ReflectionHelper.GetPropertyValueFromString(prop, newValue));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected void OnPropertyChanged(EventArgs e)
        {
            // Handlers registered through PropertyChanged run, if there are any.
            EventHandler<EventArgs> handler = (EventHandler<EventArgs>)Events[EventPropertyChanged];
            handler?.Invoke(this, e);
        }

        public void OnCloseWindow(EventArgs e)
        {
            // Public, so code outside the designer can raise CloseWindow for it.
            EventHandler<EventArgs> handler = (EventHandler<EventArgs>)Events[EventCloseWindow];
            handler?.Invoke(this, e);
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// 	<para>Provides a mechanism for a component to communicate with its container.</para>
        /// </summary>
        protected class Site : ISite
        {
            /// <summary>
            /// 	<para>
            ///       Gets the component associated with the <see cref="ISite"/>.</para>
            /// </summary>
            /// <value>
            /// 	<para> The component associated with the <see cref="ISite"/>.</para>
            /// </value>
            public IComponent Component
            {
                get
                {
                    return null;
                }
            }

            /// <summary>
            /// 	<para>Gets the container for the component.</para>
            /// </summary>
            /// <value>
            /// 	<para>The container for the component.</para>
            /// </value>
            public IContainer Container
            {
                get
                {
                    return null;
                }
            }

            /// <summary>
            /// 	<para>Determines whether the component is in 
            /// design mode.</para>
            /// </summary>
            /// <value>
            /// 	<para>true if the component is in design mode; otherwise, false.</para>
            /// </value>
            public bool DesignMode
            {
                get
                {
                    // Always true, so a component sited here sees itself in design mode.
                    return true;
                }
            }

            /// <summary>
            /// 	<para>Gets or sets the name of the component.</para>
            /// </summary>
            /// <value>
            /// 	<para>The name of the <see cref="IComponent"/>.</para>
            /// </value>
            public string Name
            {
                get
                {
                    return string.Empty;
                }
                // Assigned names are discarded; Name stays empty.
                set
                {
                }
            }

            /// <summary>
            /// 	<para>Gets the service object of the specified 
            /// type.</para>
            /// </summary>
            /// <param name="serviceType">An object that specifies the type of service object to get.</param>
            /// <returns>
            /// 	<para>A System.Object that implements the service, or a null reference (Nothing
            /// in Visual Basic) if the service cannot be resolved.</para>
            /// </returns>
            public object GetService(Type serviceType)
            {
                // Every service request returns null.
                return null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Adds a title and a host object to the base designer, and the lookup that creates a designer
    /// for a control type.
    /// </summary>
    public abstract class ControlDesigner : ControlDesignerBase
    {
        /// <summary>
        /// An arbitrary object set by the caller; the designer stores it and does not inspect it.
        /// </summary>
        object hostControl;

        #region Properties

        public virtual string Title 
        { 
            get 
            {
                // Empty unless a derived designer overrides it.
                return string.Empty; 
            } 
        }

        public virtual object HostControl
        {
            get
            {
                return hostControl;
            }
            set
            {
                hostControl = value;
            }
        }


        public static ControlDesigner GetControlDesigner(Type type)
        {
            if (type != null)
            {
                string designerTypeName = string.Empty;

                var designerMap = Telerik.Framework.Configuration.ConfigHelper.Handler.ControlDesigners;
                // A configured designer, keyed by the control's full type name, takes precedence
                // over any attribute on the type.
                if (designerMap.ContainsKey(type.FullName))
                {
                    designerTypeName = designerMap[type.FullName].Value;
                }
                else
                {
                    System.ComponentModel.AttributeCollection atts = TypeDescriptor.GetAttributes(type);
                    if (atts != null)
                    {
                        // Several ControlDesignerAttribute instances are allowed; when more than
                        // one is present, the last one in the collection wins.
                        foreach (Attribute att in atts)
                        {
                            if (att is ControlDesignerAttribute)
                            {
                                // The Type given to the attribute is preferred; the string name is
                                // used only when the attribute was built from a name.
                                if (((ControlDesignerAttribute)att).DesignerType != null)
                                {
                                    designerTypeName = ((ControlDesignerAttribute)att).DesignerType.FullName;
                                }
                                else
                                {
                                    designerTypeName = ((ControlDesignerAttribute)att).DesignerTypeName;
                                }
                            }
                        }
                    }
                }

                // The resolved type must have a parameterless constructor and derive from
                // ControlDesigner, or the creation or the cast throws.
                if (designerTypeName != string.Empty)
                {
                    Type designerType = TypeResolutionService.ResolveType(designerTypeName);
                    return (ControlDesigner)Activator.CreateInstance(designerType);
                }

            }

            // Null when no type is given or no designer is configured or declared for it.
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Built from either a type name or a Type; the other value stays null, and GetControlDesigner
    /// checks the Type first.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class ControlDesignerAttribute : Attribute
    {
        string typeName;
        Type type;

        public ControlDesignerAttribute(string typeName)
        {
            this.typeName = typeName;
        }

        public ControlDesignerAttribute(Type type)
        {
            this.type = type;
        }

        public string DesignerTypeName
        {
            get
            {
                return typeName;
            }
        }

        public Type DesignerType
        {
            get
            {
                return type;
            }
        }
    }
}
