/*
 * Builds a month ValueSelector during Init, fed by ValueSelectorService with "Months" as its
 * target. The page itself carries the selection across postbacks: Months_Changed stores the
 * selected values in the page's view state, Page_Load hands them back to the selector, and
 * Page_PreRender shows them. The save button shows a success message, while MonitorChanges warns
 * about unsaved changes on leaving, except through the bypass button.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Telerik.Cms.Web.UI;

/// <summary>
/// The client scripts page: wires MonitorChanges, the generic ValueSelector and the message.
/// </summary>
public partial class ScriptsPage : Page
{
    private ValueSelector<int> months;

    protected void Page_Init(object sender, EventArgs e)
    {
        // The selector is created and added in Init so that, as a dynamic control, it joins the
        // tree before view state loading and postback event handling.
        this.months = new ValueSelector<int>();
        this.months.ID = "months";
        this.months.TemplatePath = "~/Templates/ValueSelector.ascx";
        this.months.WebServicePath = "~/ValueSelectorService.asmx";
        this.months.WebServiceType = typeof(Example.ValueSelectorService);
        // ValueSelectorService.GetValueItems accepts only "Months" and throws ArgumentException
        // for any other target.
        this.months.SelectorTarget = "Months";
        this.months.LoadCount = 5;
        this.months.SelectAllItemsText = "All months";
        this.months.SelectSpecificItemsText = "Specific months";
        this.months.Changed += this.Months_Changed;
        this.selectorHolder.Controls.Add(this.months);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        MonitorChanges.AssignCheckChangesScript(this, "The form has unsaved changes.");
        MonitorChanges.BypassButtons(this.bypassButton);
        // The selector does not keep its values across postbacks: the page gives them back.
        List<int> kept = (List<int>)this.ViewState["months"];
        // The value is null on the first request, and on later ones until Changed has fired once.
        if (kept != null)
        {
            this.months.SelectedValues = kept;
        }
    }

    protected void SaveButton_Click(object sender, EventArgs e)
    {
        this.message.Mode = MessageMode.Success;
        this.message.Message = "Saved at " + DateTime.Now.ToLongTimeString() + ".";
    }

    private void Months_Changed(object sender, EventArgs e)
    {
        this.ViewState["months"] = this.months.SelectedValues;
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // An empty selection reads as "all", the selector's select-all choice.
        this.chosen.Text = this.months.SelectedValues.Count == 0 ? "all" : string.Join(", ", this.months.SelectedValues);
    }
}
