namespace Telerik.Cms.Web.UI.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The localized strings of this assembly, read from Messages.resx.
    /// </summary>
    public static class Messages
    {
        private static ResourceManager resourceManager;

        /// <summary>
        /// Gets the resource manager of Messages.resx.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                if (Messages.resourceManager == null)
                {
                    Messages.resourceManager = new ResourceManager("Telerik.Cms.Web.UI.Resources.Messages", typeof(Messages).Assembly);
                }
                return Messages.resourceManager;
            }
        }

        /// <summary>
        /// Gets or sets the culture of the lookups; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Gets the localized text of NoNamingContainer.
        /// </summary>
        public static string NoNamingContainer
        {
            get
            {
                return Messages.ResourceManager.GetString("NoNamingContainer", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of InvalidResourceNameOrEmtyTemplate.
        /// </summary>
        public static string InvalidResourceNameOrEmtyTemplate
        {
            get
            {
                return Messages.ResourceManager.GetString("InvalidResourceNameOrEmtyTemplate", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of RequiredControlNotFound.
        /// </summary>
        public static string RequiredControlNotFound
        {
            get
            {
                return Messages.ResourceManager.GetString("RequiredControlNotFound", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of CannotFindControl.
        /// </summary>
        public static string CannotFindControl
        {
            get
            {
                return Messages.ResourceManager.GetString("CannotFindControl", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of Loading.
        /// </summary>
        public static string Loading
        {
            get
            {
                return Messages.ResourceManager.GetString("Loading", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of DoneMessage.
        /// </summary>
        public static string DoneMessage
        {
            get
            {
                return Messages.ResourceManager.GetString("DoneMessage", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of Or.
        /// </summary>
        public static string Or
        {
            get
            {
                return Messages.ResourceManager.GetString("Or", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of Cancel.
        /// </summary>
        public static string Cancel
        {
            get
            {
                return Messages.ResourceManager.GetString("Cancel", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of RequiredPropertyNotFound.
        /// </summary>
        public static string RequiredPropertyNotFound
        {
            get
            {
                return Messages.ResourceManager.GetString("RequiredPropertyNotFound", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of Edit.
        /// </summary>
        public static string Edit
        {
            get
            {
                return Messages.ResourceManager.GetString("Edit", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of Select.
        /// </summary>
        public static string Select
        {
            get
            {
                return Messages.ResourceManager.GetString("Select", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of the wizard's Previous button.
        /// </summary>
        public static string WizardPrevious
        {
            get
            {
                return Messages.ResourceManager.GetString("WizardPrevious", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of the wizard's Next button.
        /// </summary>
        public static string WizardNext
        {
            get
            {
                return Messages.ResourceManager.GetString("WizardNext", Messages.Culture);
            }
        }

        /// <summary>
        /// Gets the localized text of the wizard's Finish button.
        /// </summary>
        public static string WizardFinish
        {
            get
            {
                return Messages.ResourceManager.GetString("WizardFinish", Messages.Culture);
            }
        }
    }
}
