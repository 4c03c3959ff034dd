namespace Telerik.Cms.Web.UI.Design
{
    using System;
    using System.Web.UI.Design.WebControls;

    /// <summary>
    /// This class holds the design-time information
    /// for <see cref="Breadcrumb"/> control
    /// </summary>
    public class BreadcrumbDesigner : SiteMapPathDesigner
    {
        /// <summary>
        /// Gets the design-time html of the control
        /// </summary>
        /// <returns></returns>
        public override string GetDesignTimeHtml()
        {
            return base.GetDesignTimeHtml();
        }

        /// <summary>
        /// Gets the error design time html.
        /// </summary>
        /// <param name="e">The exeption.</param>
        protected override string GetErrorDesignTimeHtml(Exception e)
        {
            return base.GetErrorDesignTimeHtml(e);
        }
    }
}
