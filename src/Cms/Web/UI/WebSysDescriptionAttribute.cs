namespace Telerik.Cms.Web.UI
{
    using System;
    using System.ComponentModel;
    using Telerik.Cms.Web.UI.Resources;

    /// <summary>
    /// A description whose text is looked up by key in the Messages resources.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class WebSysDescriptionAttribute : DescriptionAttribute
    {
        private bool replaced;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebSysDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="descriptionKey">The resource key of the description.</param>
        public WebSysDescriptionAttribute(string descriptionKey)
            : base(descriptionKey)
        {
        }

        /// <summary>
        /// Gets the localized description for the key.
        /// </summary>
        public override string Description
        {
            get
            {
                if (!this.replaced)
                {
                    this.replaced = true;
                    this.DescriptionValue = Messages.ResourceManager.GetString(base.Description) ?? base.Description;
                }
                return base.Description;
            }
        }
    }
}
