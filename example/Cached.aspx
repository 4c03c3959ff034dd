<%@ Page Language="C#" CodeFile="Cached.aspx.cs" Inherits="CachedPage" %>
<%@ OutputCache Duration="600" VaryByParam="none" %>
<%@ Register TagPrefix="ex" TagName="FreshTime" Src="~/Templates/FreshTime.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Cache substitution</title></head>
<body>
<form id="form1" runat="server">
<p>Cached part: <span id="cachedTime"><%= DateTime.Now.Ticks %></span></p>
<p>Composite control (Partial): <asp:PlaceHolder ID="compositeHolder" runat="server" /></p>
<p>User control (Partial): <ex:FreshTime ID="freshUserControl" runat="server" /></p>
<spam:SpamProtector ID="spamProtector" runat="server" EnableCaptcha="true" />
</form>
</body>
</html>
