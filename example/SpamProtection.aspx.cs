using System;
using System.Web.UI;

/// <summary>
/// Says after each submit whether the spam protector let the page through.
/// </summary>
public partial class SpamProtectionPage : Page
{
    protected void Send_Click(object sender, EventArgs e)
    {
        this.result.Text = this.IsValid ? "The page is valid." : "The page is not valid.";
    }
}
