namespace Telerik.Cms.Web.UI.Templates
{
    using System;
    using System.Globalization;
    using System.Web.UI;

    /// <summary>
    /// Builds the markup between server tags: literal text, the string of a
    /// <c>&lt;%$ Resources: Key %&gt;</c> expression, or the value of a <c>&lt;%# %&gt;</c> expression
    /// written when the literal is data-bound.
    /// </summary>
    internal class LiteralBuilder : ControlBuilder
    {
        private readonly DataType? type;
        private readonly string text;
        private readonly string resourceKey;
        private readonly DataBindingExpression binding;

        /// <summary>
        /// Initializes a new instance of the <see cref="LiteralBuilder"/> class.
        /// </summary>
        /// <param name="parent">The builder of the enclosing tag.</param>
        /// <param name="text">The literal text, or the code of the expression.</param>
        /// <param name="type">Null for literal text, <see cref="DataType.Resource"/> or <see cref="DataType.DataItem"/>.</param>
        internal LiteralBuilder(ObjectBuilder parent, string text, DataType? type)
            : base(parent, null, null)
        {
            this.type = type;
            this.text = text;
            if (type == DataType.Resource)
            {
                this.resourceKey = ObjectBuilder.ParseResourceKey(text);
            }
            else if (type == DataType.DataItem)
            {
                this.binding = new DataBindingExpression(text);
            }
        }

        /// <summary>
        /// Creates the literal control.
        /// </summary>
        internal override object CreateObject(Control bindingContainer, Control owner)
        {
            if (this.type == DataType.Resource)
            {
                return new LiteralControl(this.Root.GetResourceString(this.resourceKey));
            }

            if (this.type == DataType.DataItem)
            {
                // Unlike a LiteralControl, it keeps the bound text in view state across postbacks.
                DataBoundLiteralControl literal = new DataBoundLiteralControl(0, 1);
                literal.DataBinding += delegate(object sender, EventArgs e)
                {
                    literal.SetDataBoundString(0, Convert.ToString(this.binding.Evaluate(literal, bindingContainer), CultureInfo.CurrentCulture));
                };
                return literal;
            }

            return new LiteralControl(this.text);
        }
    }
}
