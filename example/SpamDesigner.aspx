<%@ Page Language="C#" CodeFile="SpamDesigner.aspx.cs" Inherits="SpamDesignerPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Spam protector designer</title></head>
<body>
    <h1>Spam protector designer</h1>
    <form id="form1" runat="server">
    </form>
</body>
</html>
