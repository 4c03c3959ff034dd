using System;
using System.Web.UI;
using Telerik.Framework.Web.Design;
using Telerik.Web.UI.SpamProtection;

/// <summary>
/// Adds the designer that the host maps for SpamProtector and, on the first request, a SpamProtector to edit;
/// postbacks edit the copy the designer keeps in its control state.
/// </summary>
public partial class SpamDesignerPage : Page
{
    private ControlDesigner designer;

    protected void Page_Init(object sender, EventArgs e)
    {
        this.designer = ControlDesigner.GetControlDesigner(typeof(SpamProtector));
        this.designer.ID = "designer";
        this.form1.Controls.Add(this.designer);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            this.designer.DesignedControl = new SpamProtector { EnableCaptcha = true };
        }
    }
}
