namespace Telerik.Cms.Web.UI
{
    using System;
    using System.Web.UI.WebControls;
    using Telerik.Utilities;
    using System.ComponentModel;
    using System.Globalization;
    using System.Web.UI;

    /// <summary>
    /// Renders converted custom object value.
    /// </summary>
    public class CustomObjectLiteral : LiteralControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the type of the formatted object.
        /// </summary>
        /// <value>The type of the formatted object.</value>
        public virtual Type FormattedObjectType
        {
            get
            {
                object formattedObjectType = ViewState["FormattedObjectType"];
                if (formattedObjectType != null)
                {
                    // The type is stored by its assembly-qualified name, so Type.GetType resolves
                    // it in whatever assembly it is defined.
                    return Type.GetType((string)formattedObjectType);
                }
                else
                {
                    return null;
                }
            }

            set
            {
                // Assigning null throws a NullReferenceException here.
                ViewState["FormattedObjectType"] = value.AssemblyQualifiedName;
            }
        }

        /// <summary>
        /// Gets or sets the data format string.
        /// </summary>
        /// <value>The data format string.</value>
        [
        Category("Behavior"),
        DefaultValue(""),
        ]

        public virtual string DataFormatString
        {
            get
            {
                object dataFormatString = ViewState["DataFormatString"];
                if (dataFormatString != null)
                {
                    return (string)dataFormatString;
                }
                return String.Empty;
            }

            set
            {
                ViewState["DataFormatString"] = value;
            }
        }

        /// <summary>
        /// Maps the supplied value to a specified formatting information object.
        /// </summary>
        /// <param name="dataValue">The data value.</param>
        /// <returns>Mapped value data.</returns>
        protected virtual string FormatDataValue(object dataValue)
        {
            if (dataValue == null)
            {
                return String.Empty;
            }

            // formats the value based on the format string specified
            string dataFormatString = DataFormatString;
            if (dataFormatString.Length == 0)
            {
                return dataValue.ToString();
            }

            try
            {
                // For example, the format "{0:C}" with 5 gives the value as currency in the
                // current culture.
                return String.Format(CultureInfo.CurrentCulture, dataFormatString, dataValue);
            }
            catch (Exception)
            {
                // If formatting fails, just return the datavalue
            }
            // A malformed format string falls back to the plain ToString result instead of failing
            // the render.
            return dataValue.ToString();
        }

        /// <summary>
        /// Data is not kept in ViewState, so after a postback it is rebuilt from Text at render
        /// time.
        /// </summary>
        private object data = null;
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public virtual object Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        #endregion

        #region LiteralControl Overriden Methods

        /// <summary>
        /// Renders the LiteralControl content to the specified HTML writer.
        /// </summary>
        /// <param name="output">The <see cref="T:System.Web.UI.HtmlTextWriter"/> object that receives the <see cref="T:CustomObjectLiteral"/> control content.</param>
        protected override void Render(System.Web.UI.HtmlTextWriter output)
        {
            if (this.data == null)
                this.data = GetObjectFromText(this.Text);

            if (data != null)
                output.Write(FormatDataValue(data));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Gets the object from text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        protected virtual object GetObjectFromText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            Type objectType = this.FormattedObjectType;
            if (objectType == null)
            {
                return text;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(objectType);
            object obj;

            if (converter.CanConvertFrom(typeof(string)))
            {
                try
                {
                    // A failed conversion falls back to the raw text. A type with no string
                    // converter gives null, and then nothing is rendered.
                    obj = converter.ConvertFromString(text);
                }
                catch
                {
                    obj = text;
                }
            }
            else
            {
                return null;
            }

            return obj;
        }
        #endregion
    }
}
