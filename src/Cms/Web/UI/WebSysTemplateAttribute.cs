namespace Telerik.Cms.Web.UI
{
    using System;

    /// <summary>
    /// Marks a template path property with the embedded template it falls back to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class WebSysTemplateAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebSysTemplateAttribute"/> class.
        /// </summary>
        /// <param name="embeddedTemplateName">The manifest name of the embedded template.</param>
        /// <param name="descriptionKey">The resource key of the template's description.</param>
        /// <param name="folder">The folder the template belongs to.</param>
        /// <param name="isFrontEnd">The flag the declaration carries with the template.</param>
        /// <param name="date">The date of the template.</param>
        public WebSysTemplateAttribute(string embeddedTemplateName, string descriptionKey, string folder, bool isFrontEnd, string date)
        {
            this.EmbeddedTemplateName = embeddedTemplateName;
            this.DescriptionKey = descriptionKey;
            this.Folder = folder;
            this.IsFrontEnd = isFrontEnd;
            this.Date = date;
        }

        /// <summary>
        /// Gets the manifest name of the embedded template.
        /// </summary>
        public string EmbeddedTemplateName { get; private set; }

        /// <summary>
        /// Gets the resource key of the description.
        /// </summary>
        public string DescriptionKey { get; private set; }

        /// <summary>
        /// Gets the folder of the template.
        /// </summary>
        public string Folder { get; private set; }

        /// <summary>
        /// Gets the flag given with the template.
        /// </summary>
        public bool IsFrontEnd { get; private set; }

        /// <summary>
        /// Gets the date of the template.
        /// </summary>
        public string Date { get; private set; }
    }
}
