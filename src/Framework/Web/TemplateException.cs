namespace Telerik.Framework.Web
{
    using System;

    /// <summary>
    /// Thrown when a template lacks a control that its owner requires.
    /// </summary>
    public class TemplateException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateException"/> class.
        /// </summary>
        /// <param name="templateName">The template path or embedded template name; may be null.</param>
        /// <param name="requiredTypeFullName">The full name of the type the control must have.</param>
        /// <param name="controlId">The ID of the required control.</param>
        public TemplateException(string templateName, string requiredTypeFullName, string controlId)
            : base(string.Format("The template \"{0}\" must contain a control of type {1} with ID \"{2}\".", templateName, requiredTypeFullName, controlId))
        {
        }
    }
}
