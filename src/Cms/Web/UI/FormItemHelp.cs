/*
 * Renders a help icon image whose mouse-over, click or double-click handler, chosen by
 * ItemFireMode, passes the id of a hidden div holding Text to a client function. OnPreRender adds
 * the external help script once per page. RenderContents writes the image and then the div inside
 * the control's own div. The designer edits ItemTemplate and calls EnsureDesignTimeChildControls
 * before drawing.
 */
namespace Telerik.Cms.Web.UI
{
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [ToolboxData("<{0}:FormItemHelp runat=server></{0}:FormItemHelp>"), DefaultProperty("Text")]
    public class FormItemHelp : CompositeControl
    {
        public enum FireMode : int
        {
            OnMouseOver = 0,
            OnClick = 1,
            OnDoubleClick = 2,
            /// <summary>
            /// Default equals OnMouseOver, so it renders the onMouseOver handler.
            /// </summary>
            Default = OnMouseOver
        }

        private ITemplate itemTemplate;
        /// <summary>
        /// Kept in a field rather than ViewState, so a value set in code applies only to the
        /// request it was set in.
        /// </summary>
        private FireMode _itemFireMode;

        #region Properties
        [Category("Appearance"),
        DefaultValue(""),
        Localizable(true),
        Bindable(true)]
        public string Text
        {
            get
            {
                string s = (string)ViewState["Text"];
                return ((s == null) ? String.Empty : s);
            }

            set
            {
                ViewState["Text"] = value;
            }
        }

        [DefaultValue("??"),
        Localizable(false),
        Bindable(true),
        Category("Appearance")]
        public FireMode ItemFireMode
        {
            get
            {
                return _itemFireMode;
            }
            set
            {
                _itemFireMode = value;
            }
        }

        #endregion


        protected override void RenderContents(HtmlTextWriter output)
        {

            output.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            output.AddAttribute(HtmlTextWriterAttribute.Class, this.CssClass);
            output.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Telerik.Cms.Web.UI.Resources.Images.Help.gif"));

            // OnMouseOver, Default and any value not matched below keep onMouseOver; only OnClick
            // and OnDoubleClick replace it.
            string eventProp = "onMouseOver";

            if (_itemFireMode == FireMode.OnClick)
            {
                eventProp = "onClick";
            }

            if (_itemFireMode == FireMode.OnDoubleClick)
            {
                eventProp = "onDblClick";
            }

            // For ClientID "ctl00_help" the handler is return escape('txt_ctl00_help'), which
            // names the div written below.
            output.AddAttribute(eventProp, "return escape('txt_" + this.ClientID + "')");

            output.RenderBeginTag(HtmlTextWriterTag.Img);
            output.RenderEndTag();

            output.AddAttribute(HtmlTextWriterAttribute.Id, "txt_" + this.ClientID);
            // The div carries class "inv", and its content is Text written as-is.
            output.AddAttribute(HtmlTextWriterAttribute.Class, "inv");

            output.RenderBeginTag(HtmlTextWriterTag.Div);
            output.Write(Text);
            output.RenderEndTag();


        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The checked key and the registered key are the same, so several help icons on one
            // page emit a single script tag; the string already contains its own script element.
            if (!Page.ClientScript.IsStartupScriptRegistered("FormItemHelp_ClientScript"))
            {
                // With ApplicationPath "/admin" the src is
                // "/admin/RadControls/UtilControls/telerik_help.js", at the site root
                // "/RadControls/UtilControls/telerik_help.js".
                Page.ClientScript.RegisterStartupScript(this.GetType(), "FormItemHelp_ClientScript", "<script type=\"text/javascript\" src=\"" + VirtualPathUtility.ToAbsolute("~/RadControls/UtilControls/telerik_help.js") + "\"></script>");
            }
            
        }

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
        public virtual ITemplate ItemTemplate
        {
            get
            {
                return this.itemTemplate;
            }
            set
            {
                this.itemTemplate = value;
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        internal void EnsureDesignTimeChildControls()
        {
            // Exposes the protected EnsureChildControls to the designer in this assembly.
            this.EnsureChildControls();
        }
    }
}
