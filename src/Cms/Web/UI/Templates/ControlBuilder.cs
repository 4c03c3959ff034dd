namespace Telerik.Cms.Web.UI.Templates
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Builds one server tag of a template (a control, or an item of a collection property such as a
    /// ListItem). The tag's inner markup is parsed when the builder is created; every call to
    /// <see cref="CreateControl"/> makes a new instance from it.
    /// </summary>
    internal class ControlBuilder : ObjectBuilder
    {
        private string tagName;
        private readonly Type controlType;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlBuilder"/> class.
        /// </summary>
        /// <param name="parent">The builder of the enclosing tag.</param>
        /// <param name="html">The markup between the opening and closing tag; null for a tag without content.</param>
        /// <param name="tag">The opening tag; null for content without a tag of its own (the root, a template).</param>
        internal ControlBuilder(ObjectBuilder parent, string html, TemplateTag tag)
            : base(parent)
        {
            if (tag != null)
            {
                this.tagName = tag.Name;
                this.controlType = this.Root.ResolveType(tag);
            }
            this.Parse(tag, html, this.controlType);
        }

        /// <summary>
        /// Gets or sets the tag name.
        /// </summary>
        internal string TagName
        {
            get { return this.tagName; }
            set { this.tagName = value; }
        }

        /// <summary>
        /// Creates the control declared by this builder, with its properties and children.
        /// </summary>
        /// <param name="bindingContainer">The binding container the template is instantiated for.</param>
        internal virtual Control CreateControl(Control bindingContainer)
        {
            Control control = this.CreateObject(bindingContainer, null) as Control;
            if (control == null)
            {
                throw new HttpParseException(string.Format("<{0}> is not a control.", this.tagName));
            }
            return control;
        }

        /// <summary>
        /// Creates the object declared by this builder. Child controls take it into the parsed tree
        /// through IParserAccessor; collection items are added to their collection.
        /// </summary>
        /// <param name="bindingContainer">The binding container the template is instantiated for.</param>
        /// <param name="owner">The nearest enclosing control, which data-binds an object that is not a control.</param>
        internal virtual object CreateObject(Control bindingContainer, Control owner)
        {
            object instance;
            if (this.controlType == null)
            {
                instance = new Control();
            }
            else if (this.controlType == typeof(HtmlGenericControl))
            {
                instance = new HtmlGenericControl(this.tagName);
            }
            else
            {
                instance = Activator.CreateInstance(this.controlType);
            }

            this.Apply(instance, (instance as Control) ?? owner, bindingContainer);
            return instance;
        }
    }
}
