// Stand-in for a CMS configuration element that carries one value (an editor or designer type name).
namespace Telerik.Framework.Configuration
{
    /// <summary>
    /// A configuration element with a value.
    /// </summary>
    public class ConfigValueElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigValueElement"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public ConfigValueElement(string value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value { get; private set; }
    }
}
