<%@ Page Language="C#" CodeFile="SpamProtection.aspx.cs" Inherits="SpamProtectionPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Spam protection</title></head>
<body>
    <h1>Spam protection</h1>
    <form id="form1" runat="server">
        <spam:SpamProtector ID="protector" runat="server" EnableAutoDiscovery="true" EnableHiddenTextBox="true"
            EnableMinTimeout="true" MinTimeout="5" EnableCaptcha="true" />
        <asp:Button ID="send" runat="server" Text="Send" OnClick="Send_Click" />
        <asp:Label ID="result" runat="server" />
    </form>
</body>
</html>
