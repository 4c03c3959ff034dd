using System;
using System.Web.UI;
using Telerik.Web.UI.SpamProtection;

/// <summary>
/// Gives the designer a SpamProtector to edit on the first request; postbacks edit the copy the
/// designer keeps in its control state.
/// </summary>
public partial class SpamDesignerPage : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            this.designer.DesignedControl = new SpamProtector { EnableCaptcha = true };
        }
    }
}
