namespace Telerik.Cms.Web.UI.Templates
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// Base of the template builders. It keeps what a tag declares for one object, its attributes and
    /// its inner content, and applies them to an instance. The inner content is read according to the
    /// object type's ParseChildren attribute (see <see cref="InnerTagsMode"/>).
    /// </summary>
    internal abstract class ObjectBuilder
    {
        private static readonly Regex resourcePattern = new Regex("^Resources\\s*:\\s*(.+)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        private readonly ObjectBuilder parent;
        private readonly List<AttributeEntry> attributes = new List<AttributeEntry>();
        private readonly List<ControlBuilder> childBuilders = new List<ControlBuilder>();
        private readonly List<PropertyBuilder> propertyBuilders = new List<PropertyBuilder>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectBuilder"/> class.
        /// </summary>
        /// <param name="parent">The builder of the enclosing tag, or null for the root.</param>
        protected ObjectBuilder(ObjectBuilder parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Gets the root builder, which holds the tag prefixes and the resource manager.
        /// </summary>
        internal virtual RootBuilder Root
        {
            get { return this.parent.Root; }
        }

        /// <summary>
        /// Gets the builders of the child controls (or of the items, for a collection property).
        /// </summary>
        internal List<ControlBuilder> ChildBuilders
        {
            get { return this.childBuilders; }
        }

        /// <summary>
        /// Reads the attributes of a tag and its inner markup for an object of the given type (null for
        /// template content, which holds child controls).
        /// </summary>
        protected void Parse(TemplateTag tag, string html, Type objectType)
        {
            if (tag != null)
            {
                foreach (KeyValuePair<string, string> attribute in tag.Attributes)
                {
                    if (!string.Equals(attribute.Key, "runat", StringComparison.OrdinalIgnoreCase))
                    {
                        this.attributes.Add(new AttributeEntry(objectType, attribute.Key, attribute.Value));
                    }
                }
            }

            if (html == null)
            {
                return;
            }

            PropertyDescriptor defaultProperty;
            InnerTagsMode mode = ObjectBuilder.GetInnerTagsMode(objectType, out defaultProperty);
            if (mode == InnerTagsMode.ChildControls)
            {
                foreach (TemplateNode node in TemplateParser.Parse(html, false))
                {
                    if (node.IsDirective)
                    {
                        this.Root.AddDirective(node.Tag);
                    }
                    else if (node.Type != DataType.Comment)
                    {
                        this.childBuilders.Add(node.Type == DataType.Control
                            ? new ControlBuilder(this, node.Inner, node.Tag)
                            : new LiteralBuilder(this, node.Text, node.Type));
                    }
                }
            }
            else if (defaultProperty != null)
            {
                // ParseChildren(true, "Items") or (true, "Text"): the whole content is that property's.
                this.propertyBuilders.Add(new PropertyBuilder(this, defaultProperty, null, html));
            }
            else
            {
                foreach (TemplateNode node in TemplateParser.Parse(html, true))
                {
                    if (node.Type == DataType.Control)
                    {
                        PropertyDescriptor property = TypeDescriptor.GetProperties(objectType).Find(node.Tag.Name, true);
                        if (property == null)
                        {
                            throw new HttpParseException(string.Format("Type '{0}' has no property named '{1}'.", objectType.FullName, node.Tag.Name));
                        }
                        this.propertyBuilders.Add(new PropertyBuilder(this, property, node.Tag, node.Inner));
                    }
                    else
                    {
                        ObjectBuilder.CheckNoContent(node, objectType);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the attributes, inner properties and child controls to an instance.
        /// </summary>
        /// <param name="target">The object this builder describes.</param>
        /// <param name="owner">The control whose data binding evaluates the <c>&lt;%# %&gt;</c> attributes.</param>
        /// <param name="bindingContainer">The binding container the template is instantiated for.</param>
        internal void Apply(object target, Control owner, Control bindingContainer)
        {
            foreach (AttributeEntry attribute in this.attributes)
            {
                attribute.Apply(target, owner, bindingContainer, this.Root);
            }

            foreach (PropertyBuilder property in this.propertyBuilders)
            {
                property.SetProperty(target, owner, bindingContainer);
            }

            if (this.childBuilders.Count > 0)
            {
                IParserAccessor parser = target as IParserAccessor;
                if (parser == null)
                {
                    throw new HttpParseException(string.Format("Type '{0}' cannot have child content.", target.GetType().FullName));
                }
                foreach (ControlBuilder child in this.childBuilders)
                {
                    parser.AddParsedSubObject(child.CreateObject(bindingContainer, owner));
                }
            }
        }

        /// <summary>
        /// Reads the ParseChildren attribute of a type: child controls, inner properties, or the text
        /// of a default string property.
        /// </summary>
        internal static InnerTagsMode GetInnerTagsMode(Type type, out PropertyDescriptor defaultProperty)
        {
            defaultProperty = null;
            if (type == null)
            {
                return InnerTagsMode.ChildControls;
            }

            ParseChildrenAttribute parseChildren = (ParseChildrenAttribute)TypeDescriptor.GetAttributes(type)[typeof(ParseChildrenAttribute)];
            if (parseChildren == null)
            {
                // Controls default to child controls; the content of any other object is its properties.
                return typeof(Control).IsAssignableFrom(type) ? InnerTagsMode.ChildControls : InnerTagsMode.Properties;
            }
            if (!parseChildren.ChildrenAsProperties)
            {
                return InnerTagsMode.ChildControls;
            }
            if (string.IsNullOrEmpty(parseChildren.DefaultProperty))
            {
                return InnerTagsMode.Properties;
            }

            defaultProperty = TypeDescriptor.GetProperties(type).Find(parseChildren.DefaultProperty, true);
            if (defaultProperty == null)
            {
                throw new HttpParseException(string.Format("Type '{0}' has no default property '{1}'.", type.FullName, parseChildren.DefaultProperty));
            }
            return defaultProperty.PropertyType == typeof(string) ? InnerTagsMode.Text : InnerTagsMode.Properties;
        }

        /// <summary>
        /// Where only tags are allowed, accepts white space and comments and rejects anything else.
        /// </summary>
        internal static void CheckNoContent(TemplateNode node, Type owner)
        {
            if (node.Type == DataType.Comment || (node.Type == null && !node.IsDirective && node.Text.Trim().Length == 0))
            {
                return;
            }
            throw new HttpParseException(string.Format("Literal content '{0}' is not allowed within '{1}'.", node.Text.Trim(), owner == null ? "a collection" : owner.FullName));
        }

        /// <summary>
        /// Reads the key of a <c>&lt;%$ Resources: Key %&gt;</c> expression.
        /// </summary>
        internal static string ParseResourceKey(string code)
        {
            Match match = resourcePattern.Match(code);
            if (!match.Success)
            {
                throw new HttpParseException(string.Format("Unsupported expression <%$ {0} %>: a template supports <%$ Resources: Key %>.", code));
            }
            return match.Groups[1].Value.Trim();
        }

        /// <summary>
        /// One attribute of a tag: a property (or a hyphenated sub-property such as Font-Bold) set from
        /// a literal, a resource expression or a data-binding expression, or an attribute passed to
        /// IAttributeAccessor when the object has no such property.
        /// </summary>
        private sealed class AttributeEntry
        {
            private readonly string name;
            private readonly string value;
            private readonly PropertyDescriptor[] path;
            private readonly string resourceKey;
            private readonly DataBindingExpression binding;

            internal AttributeEntry(Type objectType, string name, string value)
            {
                this.name = name;
                this.value = value;

                string trimmed = value.Trim();
                if (trimmed.StartsWith("<%$", StringComparison.Ordinal) && trimmed.EndsWith("%>", StringComparison.Ordinal))
                {
                    this.resourceKey = ObjectBuilder.ParseResourceKey(trimmed.Substring(3, trimmed.Length - 5).Trim());
                }
                else if (trimmed.StartsWith("<%#", StringComparison.Ordinal) && trimmed.EndsWith("%>", StringComparison.Ordinal))
                {
                    this.binding = new DataBindingExpression(trimmed.Substring(3, trimmed.Length - 5).Trim());
                }

                this.path = AttributeEntry.FindPath(objectType, name);
                if (this.path == null && (objectType == null || !typeof(IAttributeAccessor).IsAssignableFrom(objectType)))
                {
                    throw new HttpParseException(string.Format("Type '{0}' has no property named '{1}'.", objectType == null ? "(none)" : objectType.FullName, name));
                }
                if (this.path == null && this.binding != null)
                {
                    throw new HttpParseException(string.Format("Cannot bind '{0}': type '{1}' has no such property.", name, objectType.FullName));
                }
            }

            /// <summary>
            /// Sets the value on a new instance. A data-binding expression is set when the owner is
            /// data-bound.
            /// </summary>
            internal void Apply(object target, Control owner, Control bindingContainer, RootBuilder root)
            {
                if (this.binding != null)
                {
                    if (owner == null)
                    {
                        throw new InvalidOperationException(string.Format("Cannot bind '{0}' outside a control.", this.name));
                    }
                    owner.DataBinding += delegate(object sender, EventArgs e)
                    {
                        this.SetValue(target, this.binding.Evaluate(owner, bindingContainer));
                    };
                    return;
                }

                string text = this.resourceKey != null ? root.GetResourceString(this.resourceKey) : this.value;
                if (this.path == null)
                {
                    ((IAttributeAccessor)target).SetAttribute(this.name, text);
                }
                else
                {
                    this.SetValue(target, text);
                }
            }

            private void SetValue(object target, object value)
            {
                for (int i = 0; i < this.path.Length - 1; i++)
                {
                    target = this.path[i].GetValue(target);
                }

                PropertyDescriptor property = this.path[this.path.Length - 1];
                Type type = property.PropertyType;
                if (type == typeof(string))
                {
                    value = Convert.ToString(value, CultureInfo.CurrentCulture);
                }
                else if (value != null && !type.IsInstanceOfType(value))
                {
                    // Declared values are culture-neutral, as in a page ("10.5px", "Red"); bound
                    // values follow the current culture.
                    string text = value as string;
                    value = text == null ? property.Converter.ConvertFrom(value)
                        : this.binding == null ? property.Converter.ConvertFromInvariantString(text)
                        : property.Converter.ConvertFromString(text);
                }
                property.SetValue(target, value);
            }

            /// <summary>
            /// Resolves "Font-Bold" to the Font and Bold properties. Returns null when a part is
            /// missing or the last one is read-only.
            /// </summary>
            private static PropertyDescriptor[] FindPath(Type type, string name)
            {
                string[] parts = name.Split('-');
                PropertyDescriptor[] path = new PropertyDescriptor[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                {
                    path[i] = type == null ? null : TypeDescriptor.GetProperties(type).Find(parts[i], true);
                    if (path[i] == null)
                    {
                        return null;
                    }
                    type = path[i].PropertyType;
                }
                return path[path.Length - 1].IsReadOnly ? null : path;
            }
        }
    }
}
