using System;
using System.Web.UI;
using Telerik.Framework.Web;
using Telerik.Web.UI.SpamProtection;

/// <summary>
/// Gives the designer its template and, on the first request, a SpamProtector to edit; postbacks
/// edit the copy the designer keeps in its control state.
/// </summary>
public partial class SpamDesignerPage : Page
{
    protected void Page_Init(object sender, EventArgs e)
    {
        // Set as ItemTemplate rather than ItemTemplatePath: under Mono a Page.LoadTemplate
        // template builds its controls only once it joins the page, after the designer has
        // looked them up; ControlUtils' template builds them at once.
        this.designer.ItemTemplate = ControlUtils.GetTemplate("~/Templates/SpamProtectorDesigner.ascx", null, this.GetType());
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            this.designer.DesignedControl = new SpamProtector { EnableCaptcha = true };
        }
    }
}
