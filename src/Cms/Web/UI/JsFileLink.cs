/*
 * Links a JavaScript file into a page. With a page, CreateChildControls turns the base class's
 * control into a script element in the page header; without one, Render writes the script tag
 * inline. Both pick the URL in the same order: FileName resolved against the control, else
 * EmbeddedFileName as a web resource from AssemblyInfo, else a bundled library chosen by
 * ScriptType.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Drawing.Design;

namespace Telerik.Cms.Web.UI
{
    public class JsFileLink : FileSelector
    {
        /// <summary>
        /// Custom means the file comes from FileName or EmbeddedFileName; the other values select a
        /// script embedded as a web resource.
        /// </summary>
        public enum JavaScriptType : int
        {
            Custom = 0,
            jQuery = 1,
            prototype = 2,
            mooTools = 3
        }
        private JavaScriptType scriptType = JavaScriptType.Custom;

        protected override Telerik.Cms.Web.UI.FileSelector.MimeTypes FileType
        {
            get
            {
                return base.FileType;
            }
            set
            {
                // Whatever value is assigned, the setter stores JS.
                base.FileType = Telerik.Cms.Web.UI.FileSelector.MimeTypes.JS;
            }
        }

        public virtual JavaScriptType ScriptType
        {
            get
            {
                return scriptType;
            }
            set
            {
                scriptType = value;
            }
        }


        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            // Without a page the tag is written directly, and new Page instances are used only to
            // build web-resource URLs.
            if (this.Page == null)
            {
                string fileUrl = String.Empty;
                if (!String.IsNullOrEmpty(FileName))
                {
                    fileUrl = this.ResolveUrl(FileName); 
                }
                else if (!String.IsNullOrEmpty(EmbeddedFileName))
                {                    
                    Page resourcePage = new Page();
                    fileUrl = resourcePage.ClientScript.GetWebResourceUrl(AssemblyInfo, EmbeddedFileName);
                }
                else
                {
                    // Custom with neither file name set leaves fileUrl empty, so an empty src is
                    // written instead of an exception.
                    if (scriptType != JavaScriptType.Custom)
                    {
                        Page scriptTypePage = new Page();
                        switch(scriptType)
                        {
                            case JavaScriptType.jQuery:
                                if (scriptTypePage != null)
                                {
                                    fileUrl = scriptTypePage.ClientScript.GetWebResourceUrl(this.GetType(), "Telerik.Cms.Web.UI.Resources.jquery_1_3_1_min.js");
                                }
                                break;
                            case JavaScriptType.prototype:
                                if (scriptTypePage != null)
                                {
                                    fileUrl = scriptTypePage.ClientScript.GetWebResourceUrl(this.GetType(), "Telerik.Cms.Web.UI.Resources.prototype_1_6_0_3.js");
                                }
                                break;
                            case JavaScriptType.mooTools:
                                if (scriptTypePage != null)
                                {
                                    fileUrl = scriptTypePage.ClientScript.GetWebResourceUrl(this.GetType(), "Telerik.Cms.Web.UI.Resources.mootools_1_2_1_core_yc.js");
                                }
                                break;
                        }
                    }
                }
                
                writer.Write("<script ");
                writer.Write("type=\"text/javascript\" ");
                writer.Write("src=\"" + fileUrl + "\"");
                writer.Write("></script>");
            }
            else
            {
                // With a page the script lives in the header through CreateChildControls, and this
                // defers to the base class.
                base.Render(writer);
            }
        }

        protected override void CreateChildControls()
        {
            if (this.Page != null)
            {
                base.CreateChildControls();

                string fileUrl = String.Empty;
                // Setting FileName "~/js/site.js" together with ScriptType jQuery gives the
                // resolved site.js path; ScriptType is read only when both names are empty.
                if (!String.IsNullOrEmpty(FileName))
                {
                    fileUrl = this.ResolveUrl(FileName);
                }
                else if (!String.IsNullOrEmpty(EmbeddedFileName))
                {
                    fileUrl = this.Page.ClientScript.GetWebResourceUrl(AssemblyInfo, EmbeddedFileName);
                }
                else
                {
                    // Only here does missing input throw: Custom with no file names stops page
                    // building.
                    if (scriptType == JavaScriptType.Custom)
                    {
                        throw new Exception("You have to specify FileName or EmbeddedFileName property for this control to work.");
                    }
                    switch (scriptType)
                    {
                        case JavaScriptType.jQuery:
                            if (this.Page != null)
                            {
                                // Resolved against the assembly of the runtime type, which for a
                                // subclass is the subclass's assembly.
                                fileUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Telerik.Cms.Web.UI.Resources.jquery_1_3_1_min.js");
                            }
                            break;
                        case JavaScriptType.prototype:
                            if (this.Page != null)
                            {
                                fileUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Telerik.Cms.Web.UI.Resources.prototype_1_6_0_3.js");
                            }
                            break;
                        case JavaScriptType.mooTools:
                            if (this.Page != null)
                            {
                                fileUrl = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Telerik.Cms.Web.UI.Resources.mootools_1_2_1_core_yc.js");
                            }
                            break;                    
                    }
                }

                // The control from the base class becomes a script element with src and type
                // attributes.
                control.TagName = "script";
                control.Attributes.Add("src", fileUrl);
                control.Attributes.Add("type", "text/javascript");

                // Page.Header is not null here: base.CreateChildControls has already thrown for a
                // head without runat="server".
                this.Page.Header.Controls.Add(control);
            }
        }

        protected override bool EnsureFileName()
        {
            // True only when ScriptType is Custom, the one type that needs FileName or
            // EmbeddedFileName.
            return this.scriptType == JavaScriptType.Custom;
        }
    }
}
