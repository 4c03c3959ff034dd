namespace Telerik.Cms.Web.UI
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Framework.Web;

    /// <summary>
    /// Provides basic event bubbling and handling functionality for Composite controls.
    /// </summary>
    /// <typeparam name="ControlType">The type of the owner control.</typeparam>
    [System.Obsolete("Use GenericContainer instead.")]
    public class GenericContainer<ControlType> : GenericContainer, IGenericContainer, INamingContainer
        where ControlType : Control
    {
        private readonly static object EventCommand = new object();
        private ControlType owner;
        private bool searchAllNamingContainers;

        /// <summary>
        /// Without the second argument, lookups use the base class's direct-child search.
        /// </summary>
        public GenericContainer(ControlType owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Initializes a new instance of the  <see cref="GenericContainer{ControlType}"/>  class.
        /// </summary>
        /// <param name="owner">Owner control. Use the current control. By passing the control as an argument,
        /// this class extends the same namespace of the control.</param>
        /// <param name="searchAllNamingContainers">A value indicating whether to search through all controls in the TemplateContainer - 
        /// including those in naming containers and their childrens.
        /// If true, non-ID controls of the same type can occur. In this situation, 
        /// use fine grained control retrieval methods to get the required control.</param>
        public GenericContainer(ControlType owner, bool searchAllNamingContainers)
        {
            this.owner = owner;
            this.searchAllNamingContainers = searchAllNamingContainers;
        }

        public bool SearchAllNamingContainers
        {
            get { return this.searchAllNamingContainers; }
            set { this.searchAllNamingContainers = value; }
        }

        public ControlType Owner
        {
            get { return this.owner; }
            set { this.owner = value; }
        }

        public void ShowMessage(string message, MessageMode mode)
        {
            // The message control is optional. Without it the message is dropped silently.
            MessageControl control = this.FindOptionalControl<MessageControl>("message");
            if (control != null)
            {
                control.Message = message;
                control.Mode = mode;
            }
        }

        protected RequiredType FindOptionalControl<RequiredType>() where RequiredType : Control
        {
            // A null id means a search by type.
            return (RequiredType)this.FindControl(typeof(RequiredType), null, false);
        }

        protected RequiredType FindOptionalControl<RequiredType>(string id) where RequiredType : Control
        {
            return (RequiredType)this.FindControl(typeof(RequiredType), id, false);
        }

        protected RequiredType FindRequiredControl<RequiredType>() where RequiredType : Control
        {
            return this.FindRequiredControl<RequiredType>(null);
        }

        protected RequiredType FindRequiredControl<RequiredType>(string id) where RequiredType : Control
        {
            return (RequiredType)this.FindControl(typeof(RequiredType), id, true);
        }

        protected Control FindControl(Type requiredType, string id, bool required)
        {
            if (requiredType == null)
            {
                throw new ArgumentNullException("requiredType");
            }

            Control control = null;

            // Neither branch reads or fills the base class cache. The deep search uses
            // ControlHelper across nested naming containers.
            if (this.searchAllNamingContainers)
            {
                control = this.SearchAllContainers(id, requiredType);
            }
            else
            {
                control = this.FindTypedControl(id, requiredType);
            }

            if (control == null)
            {
                if (required == true)
                {
                    base.ThrowException(requiredType, id);
                }
            }

            return control;
        }

        private Control SearchAllContainers(string id, Type searchType)
        {
            if (string.IsNullOrEmpty(id))
            {
                Control control = ControlHelper.GetControl(this.TemplateContainer, searchType);
                if (control != null)
                {
                    return control;
                }
            }
            else
            {
                // A control found by id but of the wrong type counts as missing, so a required
                // lookup then throws.
                Control control = ControlHelper.GetChildControl<Control>(this.TemplateContainer, id);
                if (control != null && searchType.IsAssignableFrom(control.GetType()))
                {
                    return control;
                }
            }

            return null;
        }


        /// <summary>
        /// Gets a dictionary containing all child controls which are assignable to the specified type
        /// </summary>
        /// <typeparam name="RequiredType">The type which the controls should be assignable to.</typeparam>
        /// <returns>Dictionary containing all child controls which are assignable to the specified type.</returns>
        public Dictionary<string, Control> FindControls<RequiredType>()
        {
            Dictionary<string, Control> list = new Dictionary<string, Control>();

            // IDs are unique only within a naming container. A deep search that meets the same ID
            // twice keeps the first control it found.
            if (this.searchAllNamingContainers)
            {
                this.FindControls<RequiredType>(this.TemplateContainer.Controls, ref list);
            }
            else
            {
                foreach (Control control in this.TemplateContainer.Controls)
                {
                    if (control is RequiredType && !string.IsNullOrEmpty(control.ID))
                    {
                        list.Add(control.ID, control);
                    }
                }
            }

            return list;
        }
        private void FindControls<RequiredType>(ControlCollection controls, ref Dictionary<string, Control> list)
        {
            foreach (Control control in controls)
            {
                if (control is RequiredType && !string.IsNullOrEmpty(control.ID) && !list.ContainsKey(control.ID))
                {
                    list.Add(control.ID, control);
                }

                // The search keeps descending even below a control that matched.
                this.FindControls<RequiredType>(control.Controls, ref list);
            }
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            // Every command event is consumed here and raised as Command. Returning true stops it
            // from bubbling past this container. Other events keep bubbling.
            if (args is CommandEventArgs)
            {
                this.OnCommand(this, (CommandEventArgs)args);
                return true;
            }
            else
            {
                return false;
            }
        }

        protected virtual void OnCommand(object sender, CommandEventArgs e)
        {
            if (Command != null)
            {
                // The sender is this container, not the control that raised the command.
                Command(this, e);
            }
        }

        public event CommandEventHandler Command;
    }
}
