<%@ Page Language="C#" CodeFile="Scripts.aspx.cs" Inherits="ScriptsPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Client scripts</title>
    <cms:CssFileLink ID="css" runat="server" FileName="~/Scripts.css" />
    <cms:JsFileLink ID="jquery" runat="server" ScriptType="jQuery" />
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <h1>Client scripts</h1>

        <h2>MessageControl</h2>
        <cms:MessageControl ID="message" runat="server" />
        <asp:Button ID="saveButton" runat="server" Text="Save" OnClick="SaveButton_Click" />

        <h2>HelpBox, LabelHelpBox, LabelToolTip, FormItemHelp</h2>
        <div>HelpBox <cms:HelpBox ID="helpBox" runat="server" CssClass="help">HelpBox's help.</cms:HelpBox></div>
        <div><cms:LabelHelpBox ID="nameHelp" runat="server" Text="Name" TargetID="nameBox" HelpBoxCssClass="help">LabelHelpBox's help.</cms:LabelHelpBox>
            <input id="nameBox" runat="server" type="text" /></div>
        <div>LabelToolTip <cms:LabelToolTip ID="toolTip" runat="server" ToolTipTitle="Tooltip" ToolTipText="LabelToolTip's help." /></div>
        <cms:FormItemHelp ID="itemHelp" runat="server" Text="FormItemHelp's help." />

        <h2>Dialog</h2>
        <input type="button" id="openDialog" value="Open dialog" onclick="DialogManager.GetInstance().Show('dialog')" />
        <cms:Dialog ID="dialog" runat="server" Text="A dialog">
            The dialog's content.
            <input type="button" id="closeDialog" value="Close" onclick="DialogManager.GetInstance().Hide('dialog')" />
        </cms:Dialog>

        <h2>MonitorChanges</h2>
        <p>Change a field, then leave the page through <a id="leaveLink" href="Default.aspx">this link</a>: the browser asks first.
            A submit or the link passed to MonitorChanges.BypassButtons does not ask.</p>
        <asp:TextBox ID="title" runat="server" />
        <asp:CheckBox ID="published" runat="server" Text="Published" />
        <asp:Button ID="submitButton" runat="server" Text="Submit" />
        <asp:LinkButton ID="bypassButton" runat="server" Text="Post back through a link" />

        <h2>ValueSelector</h2>
        <asp:PlaceHolder ID="selectorHolder" runat="server" />
        <asp:Button ID="chooseButton" runat="server" Text="Choose" />
        <p>Chosen months: <asp:Label ID="chosen" runat="server" /></p>
    </form>
</body>
</html>
