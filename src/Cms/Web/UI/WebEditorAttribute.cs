namespace Telerik.Cms.Web.UI
{
    using System;

    /// <summary>
    /// Names the web editor that edits a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class WebEditorAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebEditorAttribute"/> class.
        /// </summary>
        /// <param name="editorTypeName">The type name of the editor.</param>
        public WebEditorAttribute(string editorTypeName)
        {
            this.EditorTypeName = editorTypeName;
        }

        /// <summary>
        /// Gets the type name of the editor.
        /// </summary>
        public string EditorTypeName { get; private set; }
    }
}
