/*
 * Emits a stylesheet reference to a file path or an embedded web resource, either as a link
 * element or as a style element that imports the sheet. When the control has a page,
 * CreateChildControls resolves the URL, fills the HtmlGenericControl created by FileSelector and
 * adds it to the page header. Without a page, Render writes equivalent markup straight to the
 * writer. Media and CssTagName live in view state, and in both paths FileName takes precedence
 * over EmbeddedFileName.
 */
namespace Telerik.Cms.Web.UI
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Class CssFileLink.
    /// </summary>
    public class CssFileLink : FileSelector
    {
        #region Properties

        /// <summary>
        /// CSS Media Type. It is optional
        /// </summary>
        /// <value>
        /// Default value is String.Empty.
        /// </value>
        [DefaultValue("")]
        [Category("File Link")]
        [Description("The media attribute of the CSS link element.")]
        public string Media
        {
            get
            {
                // Returns null rather than an empty string when Media was never set; the code
                // below tests it with IsNullOrEmpty.
                return ViewState["Media"] as string;
            }

            set
            {
                this.ViewState["Media"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the CSS tag name
        /// </summary>
        /// <value>
        /// Default value is: Link.
        /// </value>
        [DefaultValue("")]
        [Category("File Link")]
        [Description("The tag name (import, link) of the CSS link element.")]
        public CssFileLink.TagNames CssTagName
        {
            get
            {
                // When view state holds no tag name, this falls back to Link, so an unset control
                // produces a link element.
                if (ViewState["TagName"] != null)
                {
                    return (CssFileLink.TagNames)ViewState["TagName"];
                }
                else
                {
                    return CssFileLink.TagNames.Link;
                }
            }

            set
            {
                ViewState["TagName"] = value;
            }
        }

        protected override FileSelector.MimeTypes FileType
        {
            get
            {
                return base.FileType;
            }
            set
            {
                // The given value is ignored and CSS is always stored, so this control's file type
                // stays CSS.
                base.FileType = FileSelector.MimeTypes.CSS;
            }
        }

        #endregion

        #region TagNames

        /// <summary>
        /// The tagNames
        /// </summary>
        public enum TagNames
        {
            Import,
            Link
        }
        #endregion

        /// <summary>
        /// Renders the control.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            //used when html can't be rendered
            if (this.Page == null)
            {
                // EmbeddedFileName is used only when FileName is empty; when both are empty, an
                // exception is thrown.
                string resolvedUrl = string.Empty;
                if (!string.IsNullOrEmpty(this.FileName))
                {
                    resolvedUrl = this.ResolveUrl(this.FileName);
                }
                else if (!string.IsNullOrEmpty(this.EmbeddedFileName))
                {
                    // There is no page here, so a temporary Page supplies the ClientScript manager
                    // that builds the web resource URL.
                    Page p = new Page();
                    resolvedUrl = p.ClientScript.GetWebResourceUrl(this.AssemblyInfo, EmbeddedFileName);
                }
                else
                {
                    throw new Exception("You have to specify FileName or EmbeddedFileName property for this control to work.");
                }

                switch (this.CssTagName)
                {
                    case TagNames.Import:
                        // Browsers know no import element: a style element imports the sheet.
                        writer.Write("<style type=\"text/css\"" + (string.IsNullOrEmpty(Media) ? string.Empty : " media=\"" + Media + "\"") + ">@import url(\"" + resolvedUrl + "\");</style>");
                        // Returning here skips the link attributes below, because the whole style
                        // element has already been written in one call.
                        return;
                    case TagNames.Link:
                        writer.Write("<link ");
                        break;
                    default:
                        break;
                }

                // These attributes follow the opening text written by the Link case.
                writer.Write("type=\"text/css\" ");
                writer.Write("rel=\"stylesheet\" ");

                if (!string.IsNullOrEmpty(Media))
                {
                    writer.Write("media=\"" + Media + "\" ");
                }

                // For example, with Media set to "print" and a file resolving to "/site.css", the
                // output is <link type="text/css" rel="stylesheet" media="print"
                // href="/site.css"/>.
                writer.Write("href=\"" + resolvedUrl + "\"");
                writer.Write("/>");
            }
            else
            {
                // With a page, the stylesheet element is the header control added in
                // CreateChildControls rather than markup written here.
                base.Render(writer);
            }
        }

        /// <summary>
        /// Synchronizes with child controls
        /// </summary>
        protected override void CreateChildControls()
        {
            // Nothing is built without a page, because Render then writes the markup itself.
            if (this.Page != null)
            {
                // The base call checks the file settings and the header and creates control, which
                // must exist before the switch sets its tag.
                base.CreateChildControls();

                string fileUrl = string.Empty;
                if (!string.IsNullOrEmpty(FileName))
                {
                    fileUrl = this.ResolveUrl(FileName);
                }
                else if (!string.IsNullOrEmpty(this.EmbeddedFileName))
                {
                    // Here the page's own ClientScript builds the resource URL.
                    fileUrl = this.Page.ClientScript.GetWebResourceUrl(this.AssemblyInfo, EmbeddedFileName);
                }
                else
                {
                    throw new Exception("You have to specify FileName or EmbeddedFileName property for this control to work.");
                }

                switch (this.CssTagName)
                {
                    case TagNames.Import:
                        // Browsers know no import element: a style element imports the sheet.
                        control.TagName = "style";
                        control.InnerHtml = "@import url(\"" + fileUrl + "\");";
                        break;
                    case TagNames.Link:
                        control.TagName = "link";
                        break;
                    default:
                        break;
                }

                // These attributes are added after the switch for both tag kinds, so a style
                // element also carries href, type and rel.
                control.Attributes.Add("href", fileUrl);
                control.Attributes.Add("type", "text/css");
                control.Attributes.Add("rel", "stylesheet");

                if (!string.IsNullOrEmpty(Media))
                {
                    control.Attributes.Add("media", Media);
                }

                // The base call has already ensured that Header is not null, so the element can be
                // placed in the head.
                this.Page.Header.Controls.Add(control);
            }
        }
    }
}
