/*
 * Builds an editable property grid for the designed control or, when PropertyPath names a nested
 * property, for the object reached by walking that path. CreateChildControls writes a breadcrumb
 * bar, then one list item per browsable, string-convertible property, grouped into one collapsible
 * panel per category, with the type's default property created first. Each item gets a drop-down,
 * a text box, a colour picker, an external-editor picker or a drill-in Edit button, depending on
 * the property's type and attributes. Edits come back through the change handlers, which find the
 * current object again from PropertyPath each time. Values returned by the editor dialog are
 * applied by SetProperty, which also refreshes the matching bound control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Cms.Web.UI.Resources;
using Telerik.Framework.Configuration;
using Telerik.Framework.Web.Design;
using Telerik.Utilities.Reflection;
using Telerik.Web;
using Telerik.Web.UI;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// Uses DesignedControl and PropertyPath from the base class; PropertyPath is the root type
    /// name followed by dot-separated property names, and its first segment is never used for
    /// lookup.
    /// </summary>
    public class PropertyView : ControlDesignerBase
    {
        /// <summary>
        /// Root div that holds the breadcrumb bar and every category panel; it stays null until
        /// CreateChildControls runs with a designed control, which OnPreRender checks.
        /// </summary>
        private HtmlGenericControl container;

        /// <summary>
        /// Maps a category name to the ol list inside its panel, so every property of one category
        /// lands in the same panel.
        /// </summary>
        private Dictionary<string, Control> panels;
        /// <summary>
        /// Controls of writable properties, each with an ID equal to its property name; SetProperty
        /// searches them to show a new value.
        /// </summary>
        private List<Control> boundControls;
        /// <summary>
        /// Maps a property name to the text box of a property that has an external editor;
        /// picker_Command reads the current text from it before opening the dialog.
        /// </summary>
        private Dictionary<string, Control> editorControls;
        /// <summary>
        /// Maps a property name to the list item of a property that has an external editor.
        /// </summary>
        private Dictionary<string, Control> editableProperties;
        /// <summary>
        /// Dialog that hosts external editors; it is created together with container, so it is
        /// non-null whenever container is.
        /// </summary>
        private PropertyEditorDialog editorDialog;

        /// <summary>
        /// Orders descriptors by their Category string alone, so after sorting all properties of
        /// one category are adjacent.
        /// </summary>
        internal class DescPropComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((PropertyDescriptor)x).Category.CompareTo(((PropertyDescriptor)y).Category);
			}
		}

        /// <summary>
        /// Overriden to remove the div container that is being rendered for ControlDesignerBase
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {            
        }

        /// <summary>
        /// Left empty together with RenderBeginTag, so no closing tag is written for the omitted
        /// wrapper.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {            
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (container != null)
            {
                string defCss = string.Empty;
                // A non-empty PropertyName on the dialog adds the modal class; a CssClass set on
                // this control replaces both defaults, modal included.
                if (!string.IsNullOrEmpty(editorDialog.PropertyName))
                {
                    defCss = "ctrlProps modal";
                }
                else
                {
                    defCss = "ctrlProps";
                }
                container.Attributes.Add("class", string.IsNullOrEmpty(this.CssClass) ? defCss : this.CssClass);
            }           
        }

        /// <summary>
        /// Rebuilds everything on each call, including the lookup dictionaries, so
        /// RecreateChildControls after a path change yields a fresh view of the new level.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();

            if (DesignedControl != null)
            {

                // component starts at the designed control and, together with componentType and
                // properties, moves down one level for each path segment below.
                Object component = DesignedControl;
                
                this.editorDialog = new PropertyEditorDialog();
                // The dialog is given the object at the current path, not the root control.
                this.editorDialog.TypeContainer = GetCurrentComponent();
                this.editorDialog.PropertyChanged += new PropertyValueChangedEventHandler(editorDialog_PropertyChanged);
                Controls.Add(this.editorDialog);

                container = new HtmlGenericControl("div");
                Controls.Add(container);

                Type componentType = DesignedControl.GetType();
                //Get the properties collection of the object 
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(componentType);

                HtmlGenericControl breadCrumbs = new HtmlGenericControl("div");
                breadCrumbs.Attributes.Add("class", "breadCrumb");
                container.Controls.Add(breadCrumbs);

                if (string.IsNullOrEmpty(PropertyPath))
                {
                    HtmlGenericControl root = new HtmlGenericControl("span");
                    root.Attributes.Add("class", "selected");
                    root.InnerText = componentType.Name;
                    breadCrumbs.Controls.Add(root);
                }
                else
                {
                    string breadCrumbPath = string.Empty;
                    // The root button has an empty command name, which editBtn_Command turns back
                    // into the bare root path.
                    breadCrumbs.Controls.Add(CreateBreadcrumbButton(componentType.Name, string.Empty));

                    string[] names = PropertyPath.Split('.');
                    // Index 0 is the root type name and is skipped. For "Ctrl.A.B" this adds a
                    // button "A" with command "A", then a selected span for B with its type;
                    // breadcrumbPath is relative to the root, as editBtn_Command expects.
                    for (int i = 1; i < names.Length; i++)
                    {
                        string name = names[i];
                        // An empty segment, for example one left by a trailing dot, ends the walk
                        // at the level reached so far.
                        if (name.Length == 0)
                            break;
                        PropertyDescriptor pathProperty = properties.Find(name, false);
                        componentType = pathProperty.PropertyType;
                        component = pathProperty.GetValue(component);
                        // From here on properties comes from the child descriptor, so the next
                        // segment is looked up among the child type's properties.
                        properties = pathProperty.GetChildProperties();
                        if (breadCrumbPath.Length > 0)
                            breadCrumbPath += ".";
                        breadCrumbPath += pathProperty.Name;

                        HtmlGenericControl separator = new HtmlGenericControl("span");
                        separator.Attributes.Add("class", "separator");
                        separator.InnerText = " > ";
                        breadCrumbs.Controls.Add(separator);

                        if (i == names.Length - 1)
                        {
                            HtmlGenericControl selected = new HtmlGenericControl("span");
                            selected.Attributes.Add("class", "selected");
                            selected.InnerText = string.Format("{0} ({1})", pathProperty.Name, pathProperty.PropertyType);
                            breadCrumbs.Controls.Add(selected);
                        }
                        else
                        {
                            breadCrumbs.Controls.Add(CreateBreadcrumbButton(pathProperty.Name, breadCrumbPath));
                        }
                    }
                }                

                // sorting properties by category so they will be kept together and
                // we will not have multiple panels for the same category
                panels = new Dictionary<string, Control>();
                boundControls = new List<Control>();
                editorControls = new Dictionary<string, Control>();
                editableProperties = new Dictionary<string, Control>();

                PropertyDescriptor desc;

                // The default property is rendered first, so its category panel is the first one
                // created and the one left expanded, and its item gets the default class. A
                // default property named Html is dropped, as Html is in the main loop.
                desc = TypeDescriptor.GetDefaultProperty(componentType);

                if (desc != null)
                {
                    if (desc.Name == "Html")
                        desc = null;
                }

                if (desc != null)
                {
                    TypeConverter converter = null;
                    bool isStringConvertible = false;
                    string stringValue = null;

                    // Reading the converter can throw access or security exceptions. The catch
                    // blocks then use Convert.ToString instead and count the value as displayable
                    // only when it differs from the type's full name, which is what
                    // object.ToString returns when it is not overridden.
                    try
                    {
                        converter = desc.Converter;
                        if (converter.CanConvertTo(typeof(string)))
                        {
                            isStringConvertible = true;
                            stringValue = converter.ConvertToInvariantString(desc.GetValue(component));
                        }
                    }
                    catch (MethodAccessException ex)
                    {
                        stringValue = Convert.ToString(desc.GetValue(component));
                        if (stringValue != null &&
                            !stringValue.Equals(desc.PropertyType.ToString()))
                        {
                            isStringConvertible = true;
                        }
                    }
                    catch (System.Security.SecurityException ex)
                    {
                        stringValue = Convert.ToString(desc.GetValue(component));
                        if (stringValue != null &&
                            !stringValue.Equals(desc.PropertyType.ToString()))
                        {
                            isStringConvertible = true;
                        }
                    }

                    if (isStringConvertible)
                    {
                        HtmlGenericControl li = CreatePropertyItem(desc, component, converter, stringValue);

                        // Appends to a class that CreatePropertyItem may already have set, such as
                        // editProp, rather than replacing it.
                        if(li.Attributes["class"] != null)
                        {
                            System.Web.UI.AttributeCollection atrCollection = li.Attributes;
                            atrCollection["class"] = atrCollection["class"] + " default";
                        }
                        else
                        {
                            li.Attributes.Add("class", "default");
                        }
                    }

                }

                // Because of this sort, GetPanel creates the panels in category order.
                foreach (PropertyDescriptor property in properties.Sort(new DescPropComparer()))
                {
                    // A CmsBrowsableAttribute, when present, overrides the standard Browsable
                    // setting in either direction.
                    CmsBrowsableAttribute browsableAttribute = (CmsBrowsableAttribute)property.Attributes[typeof(CmsBrowsableAttribute)];
                    bool isBrowsable = browsableAttribute != null ? browsableAttribute.Browsable : property.IsBrowsable;
                    if (!isBrowsable)
                        continue;

                    // Same conversion probing as for the default property; converter stays null if
                    // reading it threw.
                    TypeConverter converter = null;
                    bool isStringConvertible = false;
                    string stringValue = null;

                    try
                    {
                        converter = property.Converter;
                        if (converter.CanConvertTo(typeof(string)))
                        {
                            isStringConvertible = true;
                            stringValue = converter.ConvertToInvariantString(property.GetValue(component));
                        }
                    }
                    catch (MethodAccessException ex)
                    {
                        stringValue = Convert.ToString(property.GetValue(component));
                        if (stringValue != null &&
                            !stringValue.Equals(property.PropertyType.ToString()))
                        {
                            isStringConvertible = true;
                        }
                    }
                    catch (System.Security.SecurityException ex)
                    {
                        stringValue = Convert.ToString(property.GetValue(component));
                        if (stringValue != null &&
                            !stringValue.Equals(property.PropertyType.ToString()))
                        {
                            isStringConvertible = true;
                        }
                    }


                    if (isStringConvertible)
                    {
                        if (property.Name.Equals("Html"))
                            continue;
                        // Skips the default property, already rendered above, so it appears only
                        // once and its name is not added a second time to the editor dictionaries.
                        if (desc != null && property.Name.Equals(desc.Name))
                            continue;
                        CreatePropertyItem(property, component, converter, stringValue);
                    }
                }
             }
        }

        /// <summary>
        /// Adds one list item to the panel for desc.Category and returns it; the caller may still
        /// add CSS classes. The input control's ID is the property name, and SetProperty relies on
        /// that to find the control again.
        /// </summary>
        private HtmlGenericControl CreatePropertyItem(PropertyDescriptor desc, Object component, TypeConverter typeConverter, string stringValue)
        {
            Control pnl = GetPanel(desc.Category);

            HtmlGenericControl li = new HtmlGenericControl("li");
            pnl.Controls.Add(li);

            FieldLabel lbl = new FieldLabel();
            lbl.ID = "lbl" + desc.Name;
            lbl.Text = desc.DisplayName;
            li.Controls.Add(lbl);

            // The help link and its tooltip are paired through the ID "link" plus the property
            // name, so both must use the same string.
            if (!string.IsNullOrEmpty(desc.Description))
            {
                HtmlAnchor link = new HtmlAnchor();
                link.ID = "link" + desc.Name;
                link.InnerText = " (?) ";
                link.HRef = "#";
                link.Attributes.Add("class", "HelpBox");
                lbl.Controls.Add(link);

                RadToolTip tip = new RadToolTip();
                tip.TargetControlID = "link" + desc.Name;
                tip.ShowEvent = ToolTipShowEvent.OnClick;
                tip.RelativeTo = ToolTipRelativeDisplay.Element;
                tip.ManualClose = true;
                tip.Position = ToolTipPosition.BottomLeft;
                tip.Width = Unit.Pixel(200);
                tip.Text = desc.Description;
                li.Controls.Add(tip);
            }

            WebControl ctrl = null;
            WebControl pickerBtn = null;

            if (desc.PropertyType == typeof(bool))
            {
                DropDownList ddl = new DropDownList();
                ddl.SelectedIndexChanged += new EventHandler(ddl_SelectedIndexChanged);
                ddl.Items.Add(new ListItem("True"));
                ddl.Items.Add(new ListItem("False"));
                // Index 0 is True and index 1 is False; on a selection change the handler passes
                // this drop-down to UpdateProperty.
                ddl.SelectedIndex = (bool)desc.GetValue(component) ? 0 : 1;

                ctrl = ddl;
            }
            else if (desc.PropertyType.IsEnum)
            {
                DropDownList ddl = new DropDownList();
                ddl.SelectedIndexChanged += new EventHandler(ddl_SelectedIndexChanged);
                // Items carry the enum name as text and its int value as value, and the item whose
                // name matches the current value's ToString is selected. For an enum {Left = 0,
                // Right = 1} whose current value is Right, the items are Left/0 and Right/1, with
                // Right selected.
                string current = desc.GetValue(component).ToString();
                string[] names = Enum.GetNames(desc.PropertyType);
                Array valuesArray = Enum.GetValues(desc.PropertyType);

                for (int i = 0; i < valuesArray.Length; i++)
                {
                    int value = (int)valuesArray.GetValue(i);
                    ListItem enumItem = new ListItem(names[i], value.ToString());
                    if (names[i] == current)
                    {
                        enumItem.Selected = true;
                    }
                    ddl.Items.Add(enumItem);
                }

                ctrl = ddl;
            }

            else
            {
                TextBox txt = new TextBox();
                txt.TextChanged += new EventHandler(txt_TextChanged);
                txt.Text = stringValue;
                

                // If several TextBoxViewAttribute instances are present, the last one enumerated
                // sets the mode.
                foreach (Attribute attr in desc.Attributes)
                {
                    if (attr is TextBoxViewAttribute)
                    {
                        txt.TextMode = (attr as TextBoxViewAttribute).TextBoxMode;
                    }
                }
                ctrl = txt;

                // The branches are exclusive and checked in this order: an external editor type,
                // then Color, then a converter that exposes sub-properties.
                string editorType = GetEditorType(desc);
                if (!string.IsNullOrEmpty(editorType))
                {
                    // The picker carries the editor type as command name and the property name as
                    // argument, which picker_Command uses to open the dialog.
                    pickerBtn = CreatePickerButton(editorType, desc.Name);
                    pickerBtn.CssClass = "picker";
                    editorControls.Add(desc.Name, txt);
                    editableProperties.Add(desc.Name, li);


                    // add css class
                    li.Attributes.Add("class", "editProp");
                }
                else if (desc.PropertyType == typeof(System.Drawing.Color))
                {
                    ColorPicker cp = new ColorPicker();
                    cp.AttachTextBox(txt);
                    pickerBtn = cp;

                    // add css class
                    li.Attributes.Add("class", "colorProp");
                }
                else if (typeConverter != null && typeConverter.GetPropertiesSupported())
                {
                    // The Edit button's command is the property name, so a click makes
                    // editBtn_Command append it to PropertyPath and rebuild the view one level
                    // deeper. With a null value there is nothing to drill into, so the button is
                    // hidden and the text box disabled.
                    pickerBtn = CreateEditorButton(desc.Name);
                    pickerBtn.CssClass = "picker";
                    if(desc.GetValue(component) == null)
                    {
                        pickerBtn.Visible = false;
                        ctrl.Enabled = false;
                    }
                    else
                    {
                    // add css class
                    li.Attributes.Add("class", "editProp");
                    }
                }
            }

            // Read-only properties are shown disabled and left out of boundControls, so
            // SetProperty never refreshes them.
            if (!desc.IsReadOnly)
            {
                boundControls.Add(ctrl);
            }
            else
            {
                ctrl.Enabled = false;
            }

            // The ID is the bare property name; the label and help link use prefixed IDs, so they
            // do not clash with it.
            ctrl.ID = desc.Name;
            li.Controls.Add(ctrl);

            if (pickerBtn != null)
            {
                li.Controls.Add(pickerBtn);
            }

            return li;
        }


        /// <summary>
        /// Reuses the breadcrumb button, so a drill-in click goes through the same path handling in
        /// editBtn_Command.
        /// </summary>
        private LinkButton CreateEditorButton(string cmdName)
        {
            return CreateBreadcrumbButton(Messages.Edit, cmdName);
        }

        private LinkButton CreateBreadcrumbButton(string text, string cmdName)
        {
            LinkButton btn = new LinkButton();                        
            btn.Text = text;
            btn.CommandName = cmdName;
            btn.Command += new CommandEventHandler(editBtn_Command);
            return btn;
        }

        /// <summary>
        /// Uses its own lookup only when the base finds no editor and the property has both
        /// UrlPropertyAttribute and EditorAttribute. The editor type name is cut at its first comma
        /// to drop the assembly part, so "X.Editor, X" becomes "X.Editor", and then looked up among
        /// the configured property selectors. Without a match, a name containing Image selects the
        /// file manager URL editor, and any other name the CMS URL editor wrapper.
        /// </summary>
        public override string GetEditorType(PropertyDescriptor desc)
        {
            string editorType = base.GetEditorType(desc);

            // careful : strange logic
            if (string.IsNullOrEmpty(editorType) && desc.Attributes[typeof(UrlPropertyAttribute)] != null)
            {
                EditorAttribute ea = (EditorAttribute)desc.Attributes[typeof(EditorAttribute)];
                if (ea != null)
                {
                    string editor;

                    if (ea.EditorTypeName.Contains(","))
                    {
                        editor = ea.EditorTypeName.Substring(0, ea.EditorTypeName.IndexOf(','));
                    }
                    else
                    {
                        editor = ea.EditorTypeName;
                    }

                    PropertySelectorCollection psc = ConfigHelper.Handler.PropertySelectors;
                    if (psc.ContainsKey(editor))
                    {
                        editorType = psc[editor].Value;
                    }
                    else
                    {
                        if (ea.EditorTypeName.IndexOf("Image") != -1)
                        {
                            editorType = "Telerik.FileManager.UrlWebEditor, Telerik.FileManager";
                        }
                        else
                        {
                            editorType = "Telerik.Cms.Web.UI.UrlEditorWrapper, Telerik.Cms";
                        }
                    }
                }
            }

            return editorType;
        }

        /// <summary>
        /// Gets a container in which controls are added dynamically based on the input
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private Control GetPanel(string name)
        {
            Control c;
            if (this.panels.TryGetValue(name, out c))
                return c;

            // A new category gets a DropDownPanel with ID pnl0, pnl1 and so on in creation order,
            // and only the first panel created is set expanded. Properties go into an ol inside
            // the panel, and that ol is what panels stores and returns.
            DropDownPanel item = new DropDownPanel();                                    
            item.ID = "pnl" + this.panels.Count;
            item.Text = name;
            if (panels.Count == 0)
            {
                item.Collapsed = false;
             }
            container.Controls.Add(item);
                        

            HtmlGenericControl ol = new HtmlGenericControl("ol");
            item.Controls.Add(ol);
            this.panels.Add(name, ol);
            return ol;
        }

      
        /// <summary>
        /// Clicks reach picker_Command, which reads the editor type from CommandName and the
        /// property name from CommandArgument.
        /// </summary>
        private LinkButton CreatePickerButton(string editorType, string propName)
        {
            LinkButton btn = new LinkButton();
            btn.Text = Messages.Select;
            btn.CommandName = editorType;
            btn.CommandArgument = propName;
            btn.Command += new CommandEventHandler(picker_Command);
           return btn;
        }

        /// <summary>
        /// Walks PropertyPath from the designed control, reading each named property's value from
        /// the instance one step at a time and skipping the first segment, the root type name. With
        /// an empty path it returns the designed control itself. Every handler calls it again,
        /// since the current object is not stored between requests.
        /// </summary>
        private Object GetCurrentComponent()
        {
            Object component = DesignedControl;

            string[] names = null;
            if (!string.IsNullOrEmpty(PropertyPath))
            {
                names = PropertyPath.Split('.');
            }

            if (names != null)
            {
                //Get the properties collection of the object 
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);

                for (int i = 1; i < names.Length; i++)
                {
                    //Get the properties collection of the object 
                    properties = TypeDescriptor.GetProperties(component);

                    PropertyDescriptor prop = properties.Find(names[i], false);
                    component = prop.GetValue(component);
                }
            }

            return component;
        }

        /// <summary>
        /// Writes the edited text back to the object at the current path, then raises
        /// PropertyChanged.
        /// </summary>
        void txt_TextChanged(object sender, EventArgs e)
        {
            object currentComponent = GetCurrentComponent();
            this.UpdateProperty(sender, currentComponent);
            this.OnPropertyChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Same as txt_TextChanged, for the drop-downs of bool and enum properties.
        /// </summary>
        void ddl_SelectedIndexChanged(object sender, EventArgs e)
        {
            object currentComponent = GetCurrentComponent();
            this.UpdateProperty(sender, currentComponent);
            this.OnPropertyChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Rebuilds PropertyPath from the root type name. If CommandName is the path below the root
        /// of an existing level, the path is cut after it (breadcrumb). Otherwise CommandName is
        /// appended (drilling in). For "Ctrl.A.B": "A" gives "Ctrl.A", "A.B" gives "Ctrl.A.B", "C"
        /// gives "Ctrl.A.B.C", and an empty name gives "Ctrl".
        /// </summary>
        void editBtn_Command(object sender, CommandEventArgs e)
        {
            string[] names = null;
            if(!string.IsNullOrEmpty(PropertyPath))
            {
                names = PropertyPath.Split('.');
            }
            
            bool found = false;
  
            // The path is rebuilt from the root type name, so the first segment of the old path
            // does not carry over.
            PropertyPath = DesignedControl.GetType().Name;
           
            if (names != null && !string.IsNullOrEmpty(e.CommandName))
            {
                for(int i=1;i<names.Length;i++)
                {
                    string name = names[i];
                    
                    if (!found)
                    {
                        PropertyPath += "." + name;
                    }

                    if(PropertyPath == DesignedControl.GetType().Name + "." + e.CommandName)
                    {
                        found = true;
                        break;
                    }                    
                }
            }

            if (!found && !string.IsNullOrEmpty(e.CommandName))
            {
                PropertyPath += "." + e.CommandName;
            }
            
            // Recreating the child controls makes CreateChildControls walk the new path and
            // rebuild the breadcrumb and panels.
            this.RecreateChildControls();
        }

        /// <summary>
        /// When the property's converter can parse strings, the dialog gets the value currently
        /// typed in the text box, so unsaved text is what the editor starts from; otherwise it gets
        /// the property's stored value.
        /// </summary>
        void picker_Command(object sender, CommandEventArgs e)
        {            
            object val = null;
            string propName = (string)e.CommandArgument;
            object currentComponent = GetCurrentComponent();

            //Get the properties collection of the object 
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(currentComponent);

            PropertyDescriptor desc = properties.Find(propName, false);
            TextBox txt = (TextBox)editorControls[propName];                        
            try
            {
                if (desc.Converter.CanConvertFrom(typeof(string)))
                {
                    val = ReflectionHelper.GetPropertyValueFromString(desc, txt.Text);
                }
                else
                {
                    val = desc.GetValue(currentComponent);
                }
            }
            catch (MethodAccessException ex)
            {
                // On an access error the text is first tried with Convert.ChangeType, and a
                // non-null result leads to the same parse again; an exception from either call
                // leaves this handler.
                object o = Convert.ChangeType(txt.Text, desc.PropertyType);
                if (o != null)
                {
                    val = ReflectionHelper.GetPropertyValueFromString(desc, txt.Text);
                }
                else
                {
                    val = desc.GetValue(currentComponent);
                }
            }

            // The dialog receives the property name, the editor type, the start value and the
            // object to edit; its result comes back through editorDialog_PropertyChanged.
            editorDialog.Show(propName, e.CommandName, val, currentComponent);
        }

        /// <summary>
        /// Applies the edited value and any dependent values to the object at the current path
        /// through SetProperty, which also refreshes their bound controls, then raises
        /// PropertyChanged once for the whole set.
        /// </summary>
        void editorDialog_PropertyChanged(object source, PropertyValueChangedEventArgs e)
        {
            object currentComponent = GetCurrentComponent();
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(currentComponent);
            PropertyDescriptor desc;
            this.SetProperty(currentComponent, properties, e.PropertyName, e.PropertyValue, out desc);
            if (e.DependentProperties != null)
            {
                foreach (KeyValuePair<string, object> pair in e.DependentProperties)
                {
                    this.SetProperty(currentComponent, properties, pair.Key, pair.Value, out desc);
                }
            }

            this.OnPropertyChanged(EventArgs.Empty);
        }

        /// <summary>
        /// After the base sets the value, the bound control whose ID equals the property name gets
        /// the new invariant string, or for an enum its number, which its drop-down items hold as
        /// values. If several controls match, the last one wins. Read-only properties have no bound
        /// control and are not refreshed.
        /// </summary>
        public override void SetProperty(object component, PropertyDescriptorCollection properties, string name, object value, out PropertyDescriptor desc)
        {
            base.SetProperty(component, properties, name, value, out desc);

            ITextControl txt = null;
            foreach (Control c in boundControls)
            {
                if (c.ID == desc.Name)
                {
                    txt = (ITextControl)c;
                }
            }

            if (txt != null)
            {
                txt.Text = desc.PropertyType.IsEnum ? ((int)value).ToString() : desc.Converter.ConvertToInvariantString(value);
            }
        }
    }
}
