<%@ Page Language="C#" CodeFile="Designers.aspx.cs" Inherits="Example.DesignersPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Property grid and designers</title></head>
<body>
    <form id="form1" runat="server">
        <h1>Property grid and designers</h1>
        <p>A PropertyView designing a Pager (with two catalog properties that open PropertyEditorDialog).
            Edit, then Apply.</p>
        <cms:PropertyView ID="properties" runat="server" OnPropertyChanged="Properties_PropertyChanged" />
        <asp:Button ID="apply" runat="server" Text="Apply" />
        <p>Changes this request: <asp:Literal ID="changes" runat="server" Text="0" /></p>
        <p>Designed pager: <asp:Literal ID="values" runat="server" /></p>
        <p>ControlDesigner.GetControlDesigner(typeof(SpamProtector)), where web.config's mapping wins over the attribute:
            <asp:Literal ID="spamDesigner" runat="server" /></p>
    </form>
</body>
</html>
