namespace Telerik.Cms.Web.UI
{
    using System;

    /// <summary>
    /// When present, overrides the standard Browsable setting of a property in the CMS designers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CmsBrowsableAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CmsBrowsableAttribute"/> class.
        /// </summary>
        /// <param name="browsable">Whether the property is shown.</param>
        public CmsBrowsableAttribute(bool browsable)
        {
            this.Browsable = browsable;
        }

        /// <summary>
        /// Gets a value indicating whether the property is shown.
        /// </summary>
        public bool Browsable { get; private set; }
    }
}
