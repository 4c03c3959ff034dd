namespace Telerik.Cms.Web.UI
{
    using System;
    using System.Web.UI;
    using System.Web;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Telerik.Cms.Web.UI.Resources;
    using Telerik.Framework.Web;
    using Telerik.Utilities;

    /// <summary>
    /// Contains helper methods for finding, collecting and cloning controls.
    /// </summary>
    public static class ControlHelper
    {
        #region Static Methods

            /// <summary>
        /// Gets the child control.
        /// </summary>
        /// <typeparam name="T">The type of the control.</typeparam>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        public static T GetChildControl<T>(Control container) where T : Control
        {
            // Performs a depth-first search: the direct children of each level are checked first,
            // then the search descends into each child. The first control assignable to T is
            // returned, or null if none is found.
            T control = null;
            // All public helpers in this class share one static lock, so tree walks and property
            // copies from different requests run one at a time.
            lock (ControlHelper.syncRoot)
            {
                control = (T)ControlHelper.GetControl(container, typeof(T));
            }
            return control;
        }


        /// <summary>
        /// Returns a child control by specified id and type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="container">The container.</param>
        /// <param name="controlID">The ControlID.</param>
        /// <returns></returns>
        public static T GetChildControl<T>(Control container, string controlID) where T : Control
        {
            T control = null;
            lock (ControlHelper.syncRoot)
            {
                // A null container yields null instead of an exception. This check sits inside the
                // lock, so it is only reached after the lock is taken.
                if (container == null)
                {
                    return null;
                }

                Control naminContainer;
                // The search starts from a naming container so that FindControl can resolve IDs
                // that are only unique within that scope. When the container has no naming
                // container, the container itself is used.
                if (container is INamingContainer)
                {
                    naminContainer = container;
                }
                else
                {
                    naminContainer = container.NamingContainer != null ? container.NamingContainer : container;
                }

                // A match by ID with a different type is treated the same as no match and returns
                // null.
                Control c = GetControl(naminContainer, controlID);
                if (c is T)
                {
                    control = (T)c;
                }
                else
                {
                    return null;
                }
            }
            return control;
        }


        /// <summary>
        /// Gets all descendant controls of the given type.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="type">The type to match.</param>
        /// <returns></returns>
        public static IList<Control> GetChildControls(Control control, Type type)
        {
            // The result list is created fresh on every call, so callers never share one instance.
            IList<Control> result = null;

            lock (ControlHelper.syncRoot)
            {
                result = new List<Control>();
                // Only descendants are collected, and the passed control itself is never included
                // even if it matches the type.
                GetChildControls(control.Controls, type, ref result);
            }

            return result;
        }


        /// <summary>
        /// Fills the list provided as a param with all the controls that are instance of type in the provided container.
        /// </summary>
        /// <param name="controls">The controlCollection.</param>
        /// <param name="type">The type to match.</param>
        /// <param name="list">The list.</param>
        public static void GetChildControls(ControlCollection controls, Type type, ref IList<Control> list)
        {
            lock (ControlHelper.syncRoot)
            {
                // Each match is added before its subtree is searched, so the list comes out in
                // pre-order. Nested matches appear after their ancestors.
                foreach (Control control in controls)
                {
                    // IsAssignableFrom also matches derived types, not only the exact type.
                    if (type.IsAssignableFrom(control.GetType()))
                    {
                        list.Add(control);
                    }
                    GetChildControls(control.Controls, type, ref list);
                }
            }
        }


        /// <summary>
        /// Finds the control in the specified control collection.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="controlID">The control ID.</param>
        /// <returns></returns>
        public static Control FindControl(Control control, string controlID)
        {
            lock (ControlHelper.syncRoot)
            {
                Control naminContainer = control;
                Control controlFound = null;
                // A page is searched directly. Any other control walks outward through its naming
                // containers until the ID is found or the page is reached.
                if (control != control.Page)
                {
                    while (controlFound == null && naminContainer != control.Page)
                    {
                        // The control's own naming scope is skipped on purpose, because the first
                        // search already happens in its parent naming container.
                        naminContainer = naminContainer.NamingContainer;
                        if (naminContainer == null)
                        {
                            // Reaching a control with no naming container before the page means
                            // the control is not attached to a page tree, so this throws instead
                            // of returning null.
                            throw new HttpException(Messages.NoNamingContainer);
                        }

                        controlFound = naminContainer.FindControl(controlID);
                    }
                    // Null means the ID was not found in any naming container up to and including
                    // the page.
                    return controlFound;
                }
                else
                {
                    return control.FindControl(controlID);
                }
            }
        }


        /// <summary>
        /// Clones the specified control.
        /// </summary>
        /// <param name="control">The control to be cloned.</param>
        /// <returns></returns>
        public static Control Clone(Control control)
        {
            return Clone(control, null);
        }

        /// <summary>
        /// Clones the specified control.
        /// </summary>
        /// <param name="control">The control (source).</param>
        /// <param name="validateCloneProperty">Delegate that can be used to check if a clone property is correct.</param>
        public static Control Clone(Control control, ValidateCloneProperty validateCloneProperty)
        {
            object clone;

            lock (ControlHelper.syncRoot)
            {
                // A user control has to be rebuilt from its .ascx virtual path so that its
                // declared markup is recreated. Activator would only produce an empty instance of
                // the code-behind type.
                if (control is UserControl)
                {
                    clone = ControlUtils.LoadControl(((UserControl)control).AppRelativeVirtualPath);
                }
                else
                {
                    // This requires a public parameterless constructor on the control type.
                    clone = Activator.CreateInstance(control.GetType());
                }

                try
                {
                    // A property getter or setter that throws is logged and the partly copied
                    // clone is still returned. Other exception types propagate to the caller.
                    CopyProperties(control, clone, validateCloneProperty);
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    string sourceTypeName = control.GetType().AssemblyQualifiedName;
                    string targetTypeName = clone.GetType().AssemblyQualifiedName;
                    Log.Exception(null, String.Format("source=\"{0}\", target=\"{1}\"", sourceTypeName, targetTypeName), ex);
                }
            }

            return (Control)clone;
        }


        /// <summary>
        /// Copies the properties of the source object to the target object.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <param name="validateCloneProperty">Delegate that can be used to check if a clone property is correct.</param>
        public static void CopyProperties(object source, object target, ValidateCloneProperty validateCloneProperty)
        {
            lock (ControlHelper.syncRoot)
            {
                // The property set is taken from the source's TypeDescriptor and applied to the
                // target, so both objects are expected to share the same type.
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(source);
                foreach (PropertyDescriptor pd in properties)
                {
                    // Read-only properties are skipped because SetValue would throw on them.
                    if (!pd.IsReadOnly)
                    {
                        // calling validate method (if any)
                        if (validateCloneProperty == null || validateCloneProperty(pd))
                        {
                            object sourceValue = pd.GetValue(source);
                            // Null source values are never copied, so the target keeps its own
                            // default for those properties.
                            if (sourceValue != null)
                            {
                                object targetValue = pd.GetValue(target);
                                // The property is only written when the value differs. This avoids
                                // extra ViewState entries and setter side effects such as
                                // resetting ChildControlsCreated.
                                if (!sourceValue.Equals(targetValue))
                                {
                                    pd.SetValue(target, sourceValue);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="searchType">Type of the search.</param>
        /// <returns></returns>
        public static Control GetControl(Control container, Type searchType)
        {
            // Matches among the direct children win over any deeper match. For example, a matching
            // grandchild under the first child loses to a matching second child.
            foreach (Control control in container.Controls)
                if (searchType.IsAssignableFrom(control.GetType()))
                    return control;
            // This overload takes no lock itself, although callers in this class call it while
            // holding syncRoot.
            Control childControl = null;
            foreach (Control control in container.Controls)
            {
                childControl = GetControl(control, searchType);
                if (childControl != null)
                    return childControl;
            }
            return null;
        }

        /// <summary>
        /// Shared by every caller in the AppDomain, which means all ControlHelper work is
        /// serialized process-wide.
        /// </summary>
        private static object syncRoot = new object();

        #endregion

        #region Private methods
            /// <summary>
            /// Gets the control.
            /// </summary>
            /// <param name="container">The container.</param>
            /// <param name="id">The id.</param>
            /// <returns></returns>
            private static Control GetControl(Control container, string id)
            {
                Control control = null;

                // FindControl only searches within a naming scope, so it is only tried on naming
                // containers. Everything else is walked by recursion into the children.
                if (container is INamingContainer)
                    control = container.FindControl(id);

                if (control == null)
                {
                    foreach (Control childControl in container.Controls)
                    {
                        // Naming-container children are searched again by recursion when
                        // FindControl misses, so nested naming scopes are covered too.
                        control = GetControl(childControl, id);
                        if (control != null)
                            break;
                    }
                }

                return control;
            }


        #endregion Private methods
    }
}
