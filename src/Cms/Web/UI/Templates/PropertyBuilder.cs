namespace Telerik.Cms.Web.UI.Templates
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// Builds an inner property tag of a control, or the content of its default property. An ITemplate
    /// property gets a <see cref="TemplateBuilder"/>, a collection property receives its items, a string
    /// property takes the inner text, and any other property has its sub-properties set from the tag.
    /// </summary>
    internal class PropertyBuilder : ObjectBuilder
    {
        private readonly PropertyDescriptor property;
        private readonly TemplateBuilder template;
        private readonly string text;
        private readonly bool isCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyBuilder"/> class.
        /// </summary>
        /// <param name="parent">The builder of the object that has the property.</param>
        /// <param name="property">The property.</param>
        /// <param name="tag">The property tag; null for the content of a default property.</param>
        /// <param name="html">The markup inside the property tag; null for an empty tag.</param>
        internal PropertyBuilder(ObjectBuilder parent, PropertyDescriptor property, TemplateTag tag, string html)
            : base(parent)
        {
            this.property = property;
            Type type = property.PropertyType;

            if (typeof(ITemplate).IsAssignableFrom(type))
            {
                this.template = new TemplateBuilder(html ?? string.Empty, this);
            }
            else if (type == typeof(string))
            {
                // Inner text is HTML-decoded, as ASP.NET does for ListItem and TextBox text.
                this.text = HttpUtility.HtmlDecode(html ?? string.Empty);
            }
            else if (typeof(IList).IsAssignableFrom(type))
            {
                this.isCollection = true;
                foreach (TemplateNode node in TemplateParser.Parse(html, true))
                {
                    if (node.Type == DataType.Control)
                    {
                        this.ChildBuilders.Add(new ControlBuilder(this, node.Inner, node.Tag));
                    }
                    else
                    {
                        ObjectBuilder.CheckNoContent(node, null);
                    }
                }
            }
            else
            {
                this.Parse(tag, html, type);
            }
        }

        /// <summary>
        /// Sets the property on a new instance of the object that has it.
        /// </summary>
        /// <param name="target">The object that has the property.</param>
        /// <param name="owner">The nearest control, which data-binds objects that are not controls.</param>
        /// <param name="bindingContainer">The binding container the template is instantiated for.</param>
        internal void SetProperty(object target, Control owner, Control bindingContainer)
        {
            if (this.template != null)
            {
                this.property.SetValue(target, this.template.CreateControl(bindingContainer));
            }
            else if (this.text != null)
            {
                this.property.SetValue(target, this.text);
            }
            else if (this.isCollection)
            {
                IList items = (IList)this.property.GetValue(target);
                foreach (ControlBuilder item in this.ChildBuilders)
                {
                    items.Add(item.CreateObject(bindingContainer, owner));
                }
            }
            else
            {
                this.Apply(this.property.GetValue(target), owner, bindingContainer);
            }
        }
    }
}
