namespace Telerik.Cms.Web.UI
{
    using System;

    /// <summary>
    /// Marks a property that is saved even when it is hidden from browsing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CmsPersistableAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CmsPersistableAttribute"/> class.
        /// </summary>
        /// <param name="persistable">Whether the property is saved.</param>
        public CmsPersistableAttribute(bool persistable)
        {
            this.Persistable = persistable;
        }

        /// <summary>
        /// Gets a value indicating whether the property is saved.
        /// </summary>
        public bool Persistable { get; private set; }
    }
}
