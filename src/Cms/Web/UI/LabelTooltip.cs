using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// Displays a tooltip or a label with tooltip
	/// </summary>
    public class LabelToolTip : CompositeControl
    {
        /// <summary>
        /// Defines if the controls should render only a tooltip (false) or tooltip with label above it
        /// </summary>
        private bool labelMode = false;
        /// <summary>
        /// Additional label (used if label mode)
        /// </summary>
        private FieldLabel lbl;

		/// <summary>
		/// Constructor
		/// </summary>
		public LabelToolTip()
		{
		}

		/// <summary>
		/// Mode
		/// </summary>
		public bool LabelMode
		{
			get { return this.labelMode; }
			set { this.labelMode = value; }
		}

		/// <summary>
		/// Gets or sets the Label text
		/// </summary>
		public string LabelText
		{
			get
			{
				object o = this.ViewState["LabelText"];
				return o == null ? string.Empty : (string)o;
			}
			set
			{
				this.ViewState["LabelText"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the Label target Id
		/// </summary>
		public string LabelTargetID
		{
			get
			{
				object o = this.ViewState["LabelTargetID"];
				return o == null ? string.Empty : (string)o;
			}
			set
			{
				this.ViewState["LabelTargetID"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the tooltip text
		/// </summary>
		public string ToolTipText
		{
			get
			{
				object o = this.ViewState["ToolTipText"];
				return o == null ? string.Empty : (string)o;
			}
			set
			{
				this.ViewState["ToolTipText"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the tooltip title
		/// </summary>
		public string ToolTipTitle
		{
			get
			{
				object o = this.ViewState["ToolTipTitle"];
				return o == null ? string.Empty : (string)o;
			}
			set
			{
				this.ViewState["ToolTipTitle"] = value;
			}
		}

		/// <summary>
		/// Alt text for accesebility (if it is a label for (?)
		/// </summary>
		public virtual string AlternateText
		{
			get
			{
				object s = this.ViewState["AlternateText"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set
			{
				this.ViewState["AlternateText"] = value;
			}
		}

		/// <summary>
		///  CssClass for the tooltup anchor
		/// </summary>
		public string HelpBoxCssClass
		{
			get
			{
				object s = this.ViewState["HelpBoxCssClass"];
				return ((s == null) ? String.Empty : (string)s);
			}
			set
			{
				this.ViewState["HelpBoxCssClass"] = value;
			}
        }

        /// <summary>
        /// Tooltip width
        /// </summary>
        public Unit ToolTipWidth
        {
            get
            {
                // An unset width parses as Unit.Empty, which falls back to 200 pixels.
                Unit width = Unit.Parse((string)this.ViewState["ToolTipWidth"]);
                if (width == Unit.Empty)
                {
                    return Unit.Pixel(200);
                }
                else
                {
                    return width;
                }
            }
            set
            {
                // Stored as a string and parsed back in the getter, so for example Unit.Pixel(300)
                // is kept as "300px".
                this.ViewState["ToolTipWidth"] = value.ToString();
            }
        }

        /// <summary>
        /// Ignore rendering begin tag
        /// </summary>
        /// <param name="writer"></param>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
			// DO NOTHING
		}

        /// <summary>
        /// Ignore rendering end tag
        /// </summary>
        /// <param name="writer"></param>
		public override void RenderEndTag(HtmlTextWriter writer)
        {
			// DO NOTHING
		}

        /// <summary>
        /// Create child controls
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();
			// LabelMode is a plain field, not view state, so it must be set on every request
			// before child controls are created.
			if (labelMode)
			{
				lbl = new FieldLabel();
				lbl.ID = "helpLabel";
				lbl.TargetID = this.LabelTargetID;
				lbl.Text = this.LabelText;
				this.Controls.Add(lbl);
			}

			HtmlAnchor anchor = new HtmlAnchor();
			anchor.ID = "helpLink";
			anchor.InnerText = " (?) ";
			anchor.HRef = "#";
			// The anchor only serves as the tooltip target; returning false stops the "#" href
			// from scrolling or navigating.
			anchor.Attributes.Add("onclick", "return false;");
			anchor.Attributes.Add("class", this.HelpBoxCssClass);
			anchor.Attributes.Add("title", this.AlternateText);
			if (labelMode)
				lbl.Controls.Add(anchor);
			else
				this.Controls.Add(anchor);

            RadToolTip rt = new RadToolTip();
            // IsClientID makes RadToolTip use the value exactly as given.
            rt.TargetControlID = anchor.ClientID;
            rt.IsClientID = true;
            rt.ShowEvent = ToolTipShowEvent.OnClick;
            rt.RelativeTo = ToolTipRelativeDisplay.Element;
            rt.ManualClose = true;
            rt.Position = ToolTipPosition.BottomLeft;
            rt.Width = ToolTipWidth;
            rt.Title = ToolTipTitle;
            rt.Text = ToolTipText;         
            this.Controls.Add(rt);
        }
    }
}
