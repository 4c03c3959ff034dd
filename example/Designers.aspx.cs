namespace Example
{
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;
    using Telerik.Cms.Web.UI.SpamProtection.Design;
    using Telerik.Framework.Web.Design;
    using Telerik.Web.UI.SpamProtection;

    /// <summary>
    /// Designers.aspx: a PropertyView designing a CatalogPager, and the designer lookup of SpamProtector.
    /// </summary>
    public partial class DesignersPage : Page
    {
        private int changeCount;

        /// <summary>
        /// The first request starts a new pager; postbacks rebuild it from the PropertyView's control state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.properties.DesignedControl = new CatalogPager();
            }

            ControlDesigner designer = ControlDesigner.GetControlDesigner(typeof(SpamProtector));
            this.spamDesigner.Text = string.Format("{0} (a {1}: {2})", designer.GetType().FullName, typeof(SpamProtectorControlDesigner).Name, designer is SpamProtectorControlDesigner);
        }

        /// <summary>
        /// Counts the changes the PropertyView reports.
        /// </summary>
        protected void Properties_PropertyChanged(object sender, EventArgs e)
        {
            this.changeCount++;
        }

        /// <summary>
        /// Shows the designed pager's edited values.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.changes.Text = this.changeCount.ToString();

            CatalogPager pager = (CatalogPager)this.properties.DesignedControl;
            string text = string.Empty;
            foreach (string name in new string[] { "CssClass", "BorderStyle", "BackColor", "Font", "Names", "Ids" })
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(pager)[name];
                text += string.Format("{0} = {1}; ", name, property.Converter.ConvertToInvariantString(property.GetValue(pager)));
            }

            this.values.Text = HttpUtility.HtmlEncode(text);
        }
    }
}
