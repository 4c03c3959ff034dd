namespace Telerik.Cms.Web.UI
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI;

    /// <summary>
    /// This is a base control for all FileSelector controls.
    /// </summary>
    public class FileSelector : CompositeControl
    {
        #region Fields

        /// <summary>
        /// The root control that file-selector controls will add to
        /// </summary>
        protected HtmlGenericControl control;

        private Type assemblyInfo;

        #endregion

        #region Properties

        /// <summary>
        /// Path to the file that will be added as a file-selector
        /// </summary>
        /// <value>
        /// Default value is an empty string.
        /// </value>
        [DefaultValue("")]
        [Category("File Link")]
        [Description("The name of the file.")]
        public string FileName
        {
            get
            {
                // Null until a value is set, even though the designer default is an empty string.
                return ViewState["FileName"] as string;
            }

            set
            {
                this.ViewState["FileName"] = value;
                // Changing the source makes the child controls be rebuilt before the next render.
                ChildControlsCreated = false;
            }
        }

        /// <summary>
        /// Gets or sets the name of the embedded file.
        /// </summary>
        /// <value>The name of the embedded file.</value>
        public string EmbeddedFileName
        {
            get
            {
                return ViewState["EmbeddedFileName"] as string;
            }

            set
            {
                this.ViewState["EmbeddedFileName"] = value;
                ChildControlsCreated = false;
            }
        }

        /// <summary>
        /// Gets or sets the type of the resource.
        /// </summary>
        /// <value>The type of the resource.</value>
        public Type AssemblyInfo
        {
            get
            {
                if (this.assemblyInfo == null)
                {
                    // Defaults to the runtime type, so embedded resources are looked up in the
                    // assembly of the derived control.
                    this.assemblyInfo = this.GetType();
                }
                return this.assemblyInfo;
            }

            set
            {
                this.assemblyInfo = value;
                ChildControlsCreated = false;
            }
        }

        /// <summary>
        /// Gets or sets the mime type.
        /// </summary>
        /// <value>The mime type.</value>
        protected virtual MimeTypes FileType
        {
            get
            {
                // CSS is used when nothing valid is stored in ViewState.
                MimeTypes mimeType = MimeTypes.CSS;

                if (ViewState["FileType"] is MimeTypes)
                {
                    mimeType = (MimeTypes)ViewState["FileType"];
                }

                return mimeType;
            }

            set
            {
                ViewState["FileType"] = value;
            }
        }

        #endregion

        #region MimeTypes

        /// <summary>
        /// The mimeTypes
        /// </summary>
        public enum MimeTypes : int
        {
            CSS,
            JS
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// The empty begin and end tags suppress the CompositeControl wrapper element, so no span
        /// is rendered around the link.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer) { }

        /// <summary>
        /// Renders nothing; see RenderBeginTag.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void RenderEndTag(HtmlTextWriter writer) { }

        /// <summary>
        /// Synchronize child controls
        /// </summary>
        protected override void CreateChildControls()
        {
            //file name is not specified
            if (string.IsNullOrEmpty(FileName) && string.IsNullOrEmpty(this.EmbeddedFileName) && this.EnsureFileName())
            {
                throw new Exception("You have to specify FileName or EmbeddedFileName property for this control to work.");
            }

            if (this.Page != null)
            {
                //get the reference to the <head> tag
                HtmlHead head = this.Page.Header;
                //<head> tag does not have runat=server
                if (head == null)
                {
                    // Head controls can only be added when the head is a server control, so a
                    // missing runat=server fails early.
                    throw new ArgumentNullException("this.Page.Header", "The <head> tag does not have runat=server!");
                }
            }

            // Derived classes fill this element and place it. It is created fresh on every rebuild
            // of the child controls.
            control = new HtmlGenericControl();
        }

        /// <summary>
        /// Ensures the name of the file, so overriden controls can do some additional check.
        /// </summary>
        protected virtual bool EnsureFileName()
        {
            return true;
        }

        #endregion
    }
}
