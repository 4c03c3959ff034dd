namespace Telerik.Cms.Web.UI
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using Telerik.Framework.Web;

    /// <summary>
    /// Wraps an instantiated template. It finds the template's child controls by ID or by type and
    /// caches some of the results.
    /// </summary>
    public class GenericContainer : Control, IGenericContainer, INamingContainer
    {
        private Control container;
        private string templateName;
        private Dictionary<string, object> controlEntries;

        public string TemplateName
        {
            get { return this.templateName; }
            set { this.templateName = value; }
        }

        public virtual Control TemplateContainer
        {
            get
            {
                // Resolved on first access and then kept. Controls added later do not change the
                // choice, so read this only after the template is instantiated.
                if (this.container == null)
                {
                    // A template that produced a single user control is searched inside that user
                    // control. Otherwise the search runs on this container itself.
                    if (this.Controls.Count == 1 && this.Controls[0] is UserControl)
                    {
                        this.container = this.Controls[0];
                    }
                    else
                    {
                        this.container = this;
                    }
                }
                return this.container;
            }
        }

        /// <summary>
        /// Gets a control by id which is assignable from the specified type.
        /// </summary>
        /// <typeparam name="T">The type which the control should be assignable from.</typeparam>
        /// <param name="id">Control.ID</param>
        /// <param name="required">Whether an exception is thrown when no matching control is found.</param>
        /// <returns>The control with the specified id which is assignable from the
        /// specified type, or null if there is none and the control is not required.</returns>
        public virtual T GetControl<T>(string id, bool required)
        {
            if (this.controlEntries == null)
            {
                this.controlEntries = new Dictionary<string, object>();
            }

            object control;
            // The cache is keyed by id alone. A cached null, or a cached control that is no T, is
            // searched again for T, so a required lookup throws and another T gets its own result.
            if (!this.controlEntries.TryGetValue(id, out control) || !(control is T))
            {
                // first time for this T. Find the control and add it to the collection.

                control = this.FindTypedControl(id, typeof(T));
                // Throws before caching, so a later call searches again.
                if (required == true && control == null)
                {
                    this.ThrowException(typeof(T), id);
                }

                this.controlEntries[id] = control;
            }

            return (T)control;
        }

        /// <summary>
        /// Gets the first child control assignable from the specified type.
        /// </summary>
        /// <typeparam name="T">The type which the control should be assignable from.</typeparam>
        /// <returns>The first child control assignable from the specified type.
        /// If no control is found, null is returned.</returns>
        public virtual T GetControl<T>()
        {
            if (this.controlEntries == null)
            {
                this.controlEntries = new Dictionary<string, object>();
            }

            object control = null;
            string searchTypeName = typeof(T).FullName;

            // Keyed by the type's full name and shared with the traverse-method overload. A result
            // cached by one overload is returned by the other, whatever the traverse method.
            // Misses are not cached and are searched again on every call.
            if (!this.controlEntries.TryGetValue(searchTypeName, out control))
            {
                // first time. Find the control and add it to the collection.

                control = this.FindTypedControl(typeof(T));
                if (control != null && control is Control)
                {
                    this.controlEntries.Add(searchTypeName, control);
                }
            }

            return (T)control;
        }

        /// <summary>
        /// Gets the first child control assignable from the specified type according to the specified
        /// traverse method.
        /// </summary>
        /// <typeparam name="T">The type which the control should be assignable from.</typeparam>
        /// <returns>The first child control assignable from the specified type according to the specified
        /// traverse method.
        /// If no control is found, null is returned.</returns>
        public virtual T GetControl<T>(TraverseMethod traverseMethod)
        {
            if (this.controlEntries == null)
            {
                this.controlEntries = new Dictionary<string, object>();
            }

            object control = null;
            string searchTypeName = typeof(T).FullName;

            if (!this.controlEntries.TryGetValue(searchTypeName, out control))
            {
                // first time. Find the control and add it to the collection.

                control = this.FindTypedControl(typeof(T), traverseMethod);
                if (control != null && control is Control)
                {
                    this.controlEntries.Add(searchTypeName, control);
                }
            }

            return (T)control;
        }

        /// <summary>
        /// Gets a dictionary containing all child controls which are assignable to the specified type.
        /// </summary>
        /// <typeparam name="T">The type which the controls should be assignable to.</typeparam>
        /// <returns>Dictionary containing all child controls which are assignable to the specified type.</returns>
        public Dictionary<string, Control> GetControls<T>()
        {
            Type requiredType = typeof(T);
            Dictionary<string, Control> list = new Dictionary<string, Control>();

            // Only direct children of TemplateContainer are checked. Controls without an ID are
            // left out.
            foreach (Control control in this.TemplateContainer.Controls)
            {
                if (requiredType.IsAssignableFrom(control.GetType()) && !string.IsNullOrEmpty(control.ID))
                {
                    list.Add(control.ID, control);
                }
            }

            return list;
        }

        public virtual T GetControl<T>(string id, bool required, TraverseMethod method)
        {
            if (this.controlEntries == null)
            {
                this.controlEntries = new Dictionary<string, object>();
            }

            // This overload never reads or fills the cache, so every call searches afresh.
            object control = this.FindTypedControl(id, typeof(T), method);
            if (required == true && control == null)
            {
                this.ThrowException(typeof(T), id);
            }

            return (T)control;
        }

        protected virtual Control FindTypedControl(Type searchType)
        {
            // Returns the first direct child in collection order. Nested controls are not
            // examined.
            foreach (Control control in this.TemplateContainer.Controls)
            {
                if (searchType.IsAssignableFrom(control.GetType()))
                {
                    return control;
                }
            }
            return null;
        }

        protected virtual Control FindTypedControl(Type searchType, TraverseMethod method)
        {
            ControlTraverser controls = new ControlTraverser(this.TemplateContainer, method);
            foreach (Control control in controls)
            {
                if (searchType.IsAssignableFrom(control.GetType()))
                {
                    return control;
                }
            }
            return null;
        }

        protected virtual Control FindTypedControl(string id, Type searchType)
        {
            // A null or empty id falls back to a search by type among direct children.
            if (string.IsNullOrEmpty(id))
            {
                return FindTypedControl(searchType);
            }

            Control control = this.TemplateContainer.FindControl(id);
            // A control with the right id but the wrong type yields null rather than an error.
            if (control != null && searchType.IsAssignableFrom(control.GetType()))
            {
                return control;
            }

            return null;
        }

        protected virtual Control FindTypedControl(string id, Type searchType, TraverseMethod method)
        {
            ControlTraverser controls = new ControlTraverser(this.TemplateContainer, method);
            foreach (Control control in controls)
            {
                // Returns the first match in the traverser's order. IDs are compared exactly.
                if (control.ID == id && searchType.IsAssignableFrom(control.GetType()))
                {
                    return control;
                }
            }
            return null;
        }

        protected virtual void ThrowException(Type requiredType, string controlId)
        {
            // templateName is whatever was assigned to TemplateName and is null if it was never
            // set.
            throw new TemplateException(this.templateName, requiredType.FullName, controlId);
        }
    }
}
