using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

/// <summary>
/// This class contains methods that can be used for monitoring unsaved changes.
/// </summary>
public class MonitorChanges
{
    /// <summary>
    /// Used for monitoring unsaved changes, registered script can alert the user or cancel page reload
    /// </summary>
    /// <param name="page">Page element</param>
    /// <param name="changesMessage">Py default this can be getted from CultureResources.MessagesContain</param>
    public static void AssignCheckChangesScript(Page page, string changesMessage)
    {
        CommonScript(page, false, false);
        // The lock message is passed as empty and the third argument is false, so only the
        // unsaved-changes check applies. The dialog appears only when checkValues reports a
        // change.
        if (!page.ClientScript.IsClientScriptBlockRegistered("monitorLockedPagesAssignment"))
        {
            // Format script to be inserted in aspx with data from resource file
            string newScript = String.Format(@"
window.onbeforeunload = confirmC;
function confirmC()
{0}
	if (!checkValues())
		return confirmCloseChangesLocked('{1}', '{2}', false);
{3}
",
            // Start
            "{",
            // Message alert
            System.Web.HttpUtility.JavaScriptStringEncode(changesMessage),
            // Locked message
            "",
            // End
            "}"
            );

            page.ClientScript.RegisterClientScriptBlock(typeof(Page), "monitorLockedPagesAssignment", newScript, true);
        }
    }

    /// <summary>
    /// Adds script that alert user when he leaves page without saving all changes
    /// </summary>
    /// <param name="page">Page element</param>
    /// <param name="unsavedChanges">This parameter set flag that determines if there are no unsaved changes (so pass false) when page is loaded (not post back).</param>
    /// <param name="callAjaxOnSubmit">If a control that posts back inside from the page has OnClientClick with AJAX call for locking this control this property should be set to true.</param>
    /// <param name="changesMsg">Py default this can be getted from CultureResources.MessagesContain</param>
    /// <param name="lockedMsg">lockedMsg default this can be getted from CultureResources.MessagesContain</param>
    public static void AssignLockedPagesScript(Page page, bool unsavedChanges, bool callAjaxOnSubmit, string changesMsg, string lockedMsg)
    {
        CommonScript(page, unsavedChanges, callAjaxOnSubmit);
        if (!page.ClientScript.IsClientScriptBlockRegistered("monitorLockePagesAssignment"))
        {
            // Format script to be inserted in aspx with data from resource file
            string newScript = String.Format(@"
window.onbeforeunload = confirmC;
function confirmC()
{0}
	return confirmCloseChangesLocked(""{1}"", ""{2}"", true);
{3}
", 
                // Start
                "{",
                // Message alert
                System.Web.HttpUtility.JavaScriptStringEncode(changesMsg),
                // Locked message
                System.Web.HttpUtility.JavaScriptStringEncode(lockedMsg),
                // End
                "}"
            );
            // This key differs from the one used above, so calling both methods on one page
            // registers two scripts that each assign window.onbeforeunload; the one that runs
            // later wins.
            page.ClientScript.RegisterClientScriptBlock(typeof(Page), "monitorLockePagesAssignment", newScript, true);
        }
    }

    /// <summary>
    /// Common for all script
    /// </summary>
    /// <param name="page">Page element</param>
    /// <param name="unsavedChanges">This parameter set flag that determines if there are no unsaved changes (so pass false) when page is loaded (not post back).</param>
    /// <param name="callAjaxOnSubmit">If a control that posts back inside from the page has OnClientClick with AJAX call for locking this control this property should be set to true.</param>
    private static void CommonScript(Page page, bool unsavedChanges, bool callAjaxOnSubmit)
    {
        // declare page variable
        if (unsavedChanges)
            page.ClientScript.RegisterClientScriptBlock(typeof(Page), "registerFlag", "var unsavedChanges = true;", true);
        else if (!page.ClientScript.IsClientScriptBlockRegistered("registerFlag"))
        {
            if (!page.IsPostBack)
            {
                page.ClientScript.RegisterClientScriptBlock(typeof(Page), "registerFlag", "var unsavedChanges = false;", true);
            }
            else
            {
                page.ClientScript.RegisterClientScriptBlock(typeof(Page), "registerFlag", "var unsavedChanges = true;", true);
            }
        }
        page.ClientScript.RegisterClientScriptResource(typeof(MonitorChanges), "Telerik.Cms.Web.UI.Resources.monitorChanges.js");

        // Register for onsubmit event in order to prevent after submit(primary for IE) confirmation
        if (!page.ClientScript.IsOnSubmitStatementRegistered("beforeSubmitStatement"))
        {
            // The submit statement is registered once per page, so the first caller decides
            // whether callAjaxFunc is also cleared.
            if (callAjaxOnSubmit)
                page.ClientScript.RegisterOnSubmitStatement(typeof(Page), "beforeSubmitStatement", "callAjaxFunc=false;needToConfirm=false;");
            else
                page.ClientScript.RegisterOnSubmitStatement(typeof(Page), "beforeSubmitStatement", "needToConfirm=false;");
        }
    }
 
    /// <summary>
    /// Bypass user confirmation when leave page for a control that has onclick event
    /// </summary>
    /// <param name="wc"></param>
    public static void BypassModifiedMethod(System.Web.UI.WebControls.WebControl wc)
    {
         // The bypass is put before any existing onclick script, so the confirmation flag is
         // cleared before that script runs.
         wc.Attributes["onclick"] = "javascript:" + GetBypassModifiedMethodScript() + wc.Attributes["onclick"];
    }

    /// <summary>
    /// Bypass user confirmation when leave page for a control that has onclick event
    /// </summary>
    /// <param name="wc"></param>
    public static void BypassModifiedMethod(System.Web.UI.HtmlControls.HtmlControl wc)
    {
        wc.Attributes["onclick"] = "javascript:" + GetBypassModifiedMethodScript() + wc.Attributes["onclick"];
    }

    /// <summary>
    /// Just control type (can be used for button, imagebutton, linkbutton...)
    /// </summary>
    /// <param name="btn"></param>
    public static void BypassButtons(IButtonControl btn)
    {
        // A button that is neither an HtmlControl nor a WebControl is left unchanged.
        if (btn is HtmlControl)
            BypassModifiedMethod((HtmlControl)btn);
        else if (btn is WebControl)
            BypassModifiedMethod((WebControl)btn);
    }

    /// <summary>
    /// This script actually does the bypass.
    /// </summary>
    /// <returns></returns>
    protected static string GetBypassModifiedMethodScript()
    {
        return "needToConfirm = false;";
    }
}
