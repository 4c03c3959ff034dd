<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Control library example</title></head>
<body>
    <h1>Control library example</h1>
    <ul>
        <li><a href="SpamProtection.aspx">Spam protection</a> and its <a href="SpamDesigner.aspx">designer</a></li>
        <li><a href="Designers.aspx">Property grid and designers</a></li>
        <li><a href="Navigation.aspx">Navigation controls</a></li>
        <li><a href="Scripts.aspx">Client scripts</a></li>
        <li><a href="Cached.aspx">Cache substitution</a></li>
        <li><a href="Controls.aspx">Other controls</a></li>
    </ul>
</body>
</html>
