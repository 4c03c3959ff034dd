namespace Telerik.Cms.Web.UI.Templates
{
    using System;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// A <c>&lt;%# %&gt;</c> expression of a template: <c>Eval("Path")</c>, <c>Eval("Path", "{0:format}")</c>
    /// or <c>Container.DataItem</c> (optionally followed by a property path, as any <c>Container.Member</c>).
    /// It is evaluated when the control that holds it is data-bound.
    /// </summary>
    internal sealed class DataBindingExpression
    {
        private static readonly Regex evalPattern = new Regex("^Eval\\s*\\(\\s*\"([^\"]+)\"\\s*(?:,\\s*\"([^\"]*)\"\\s*)?\\)$", RegexOptions.CultureInvariant);
        private static readonly Regex containerPattern = new Regex("^Container((?:\\s*\\.\\s*\\w+)+)$", RegexOptions.CultureInvariant);

        private readonly string code;
        private readonly string path;
        private readonly string format;
        private readonly bool fromContainer;

        /// <summary>
        /// Parses the code between <c>&lt;%#</c> and <c>%&gt;</c>.
        /// </summary>
        internal DataBindingExpression(string code)
        {
            this.code = code;
            Match match = evalPattern.Match(code);
            if (match.Success)
            {
                this.path = match.Groups[1].Value;
                this.format = match.Groups[2].Success ? match.Groups[2].Value : null;
                return;
            }

            match = containerPattern.Match(code);
            if (match.Success)
            {
                this.path = Regex.Replace(match.Groups[1].Value, "\\s", string.Empty).Substring(1);
                this.fromContainer = true;
                return;
            }

            throw new HttpParseException(string.Format("Unsupported data-binding expression <%# {0} %>: a template supports Eval(\"Name\") and Container.DataItem.", code));
        }

        /// <summary>
        /// Evaluates the expression for the control being data-bound. The container is the control's
        /// binding container (a RepeaterItem for controls in an item template), or the binding container
        /// the template was instantiated for when the control has none.
        /// </summary>
        internal object Evaluate(Control control, Control bindingContainer)
        {
            Control container = control.BindingContainer ?? bindingContainer;
            if (this.fromContainer)
            {
                return DataBinder.Eval(container, this.path);
            }

            IDataItemContainer dataItemContainer = container as IDataItemContainer;
            if (dataItemContainer == null)
            {
                throw new InvalidOperationException(string.Format("<%# {0} %> can only be evaluated inside a data-bound container such as a repeater item.", this.code));
            }

            return this.format == null
                ? DataBinder.Eval(dataItemContainer.DataItem, this.path)
                : DataBinder.Eval(dataItemContainer.DataItem, this.path, this.format);
        }
    }
}
