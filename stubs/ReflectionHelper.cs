// Stand-in for the CMS reflection utility (Telerik.Utilities.Reflection.ReflectionHelper): converts a string to a
// property value through the property's type converter.
namespace Telerik.Utilities.Reflection
{
    using System.ComponentModel;

    /// <summary>
    /// Reflection helpers.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Converts editor text to the type of the property.
        /// </summary>
        /// <param name="prop">The property.</param>
        /// <param name="value">The text; may be null.</param>
        public static object GetPropertyValueFromString(PropertyDescriptor prop, string value)
        {
            if (prop.PropertyType == typeof(string))
            {
                return value;
            }
            return prop.Converter.ConvertFromInvariantString(value);
        }
    }
}
