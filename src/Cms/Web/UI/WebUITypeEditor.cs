using System;
using System.CodeDom.Compiler;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// This class is intended to be extended by classes that implement
    /// the functionality of the WebUITypeEditor&lt;T&gt; base class.
    /// </summary>
    public abstract class WebUITypeEditor<T> : CompositeControl, IWebUITypeEditor
    {
        #region Methods
        /// <summary>
        /// This method returns a value that indicates the current behavior of the
        /// Webcontrol editor when its assigned with a TypeConverter that implements
        /// IWebUITypeEditor.
        /// </summary>
        public virtual UITypeEditorEditStyle GetEditStyle()
        {
            // Default edit style; subclasses with their own editing UI override this.
            return UITypeEditorEditStyle.None;
        }
        #endregion

        #region Properties
        /// <summary>
        /// This is the value used or changed by this control. The value is allways converted.
        /// </summary>
        public abstract T Value
        {
            get;
            set;
        }

        /// <summary>
        /// Untyped bridge for callers that only know IWebUITypeEditor. The setter needs an object
        /// of type T; anything else makes the cast throw InvalidCastException.
        /// </summary>
        object IWebUITypeEditor.Value
        {
            get
            {
                return Value;
            }
            set
            {
                Value = (T)value;
            }
        }

        /// <summary>
        /// Gets the title of the editor.
        /// </summary>
        public virtual string Title
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Determines type descriptor of the class owning this property.
        /// </summary>
        public virtual object TypeContainer
        {
            get
            {
                return typeContainer;
            }
            set
            {
                typeContainer = value;
            }
        }

        /// <summary>
        /// Only stored here; this class never reads it.
        /// </summary>
        private object typeContainer;

        /// <summary>
        /// Gets the host control that will hold the current control.
        /// </summary>
        /// <value>The host control.</value>
        public virtual System.Web.UI.Control HostControl
        {
            get
            {
                return this.hostControl;
            }
            set
            {
                this.hostControl = value;
            }
        }

        private System.Web.UI.Control hostControl;

        /// <summary>
        /// This should determine wether this editor should be auto selected.
        /// </summary>
        public virtual bool AutoSelect
        {
            // This is always false, and the setter discards its value, so subclasses that support
            // auto selection must override both accessors.
            get
            {
                return false;
            }
            set
            {
            }
        }

        #endregion

        #region Methods accessed by the Editor

        /// <summary>
        /// This method will be invoked by the IWebUITypeEditor implemntation.
        /// </summary>
        /// <param name="value"></param>
        public virtual void EditValue(T value)
        {
        }

        /// <summary>
        /// Same cast rule as the untyped Value: the argument must be a T.
        /// </summary>
        void IWebUITypeEditor.EditValue(object value)
        {
            EditValue((T)value);
        }
        #endregion

        #region Events

        /// <summary>
        /// This event should be raised by subclasses to inform the parent that a new value
        /// has been entered for this property.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// This method will raise the event.
        /// </summary>
        /// <param name="e">An instance of the EventArgs class to pass with the event</param>
        protected virtual void OnValueChanged(ValueChangedEventArgs e){
          // The event is null while nothing has subscribed, so raising it without this check would
          // throw.
          if(ValueChanged != null){
            ValueChanged(this, e);
          }
        }
        #endregion
    }
}
