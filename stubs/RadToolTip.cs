// Stand-in for an outside UI suite's tooltip control (Telerik.Web.UI.RadToolTip), which no registry serves.
// It renders a hidden box with Title and Text that the target element's click shows, and a close link.
namespace Telerik.Web.UI
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A tooltip box shown by an event of a target element.
    /// </summary>
    public class RadToolTip : WebControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RadToolTip"/> class.
        /// </summary>
        public RadToolTip()
            : base(HtmlTextWriterTag.Div)
        {
        }

        /// <summary>
        /// Gets or sets the ID of the target control, or its client ID when <see cref="IsClientID"/> is set.
        /// </summary>
        public string TargetControlID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="TargetControlID"/> is a client ID.
        /// </summary>
        public bool IsClientID { get; set; }

        /// <summary>
        /// Gets or sets the event of the target that shows the tooltip.
        /// </summary>
        public ToolTipShowEvent ShowEvent { get; set; }

        /// <summary>
        /// Gets or sets what the tooltip is placed relative to.
        /// </summary>
        public ToolTipRelativeDisplay RelativeTo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip closes only through its close link.
        /// </summary>
        public bool ManualClose { get; set; }

        /// <summary>
        /// Gets or sets the position of the tooltip relative to the target.
        /// </summary>
        public ToolTipPosition Position { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Renders the hidden box and the script that shows it when the target is clicked.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            this.EnsureID();
            this.Style["display"] = "none";
            this.Style["position"] = "absolute";
            this.Attributes["class"] = "tooltip";
            if (!this.ManualClose)
            {
                this.Attributes["onmouseleave"] = "this.style.display='none';";
            }
            this.RenderBeginTag(writer);
            writer.Write("<a href=\"#\" class=\"close\" onclick=\"this.parentNode.style.display='none';return false;\">x</a>");
            if (!string.IsNullOrEmpty(this.Title))
            {
                writer.Write("<div class=\"title\">" + HttpUtility.HtmlEncode(this.Title) + "</div>");
            }
            writer.Write("<div>" + this.Text + "</div>");
            this.RenderEndTag(writer);
            writer.Write(string.Format(
                "<script type=\"text/javascript\">(function(){{var t=document.getElementById('{0}'),b=document.getElementById('{1}');if(t&&b){{t.onclick=function(){{b.style.left=t.offsetLeft+'px';b.style.top=(t.offsetTop+t.offsetHeight)+'px';b.style.display='block';return false;}};}}}})();</script>",
                this.GetTargetClientID(), this.ClientID));
        }

        private string GetTargetClientID()
        {
            if (this.IsClientID)
            {
                return this.TargetControlID;
            }
            for (Control container = this.NamingContainer; container != null; container = container.NamingContainer)
            {
                Control target = container.FindControl(this.TargetControlID);
                if (target != null)
                {
                    return target.ClientID;
                }
            }
            return this.TargetControlID;
        }
    }
}
