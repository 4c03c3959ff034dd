<%@ Control Language="C#" %>
<asp:Repeater ID="commandsList" runat="server">
    <ItemTemplate><asp:HyperLink ID="command" runat="server" /></ItemTemplate>
    <SeparatorTemplate> &raquo; </SeparatorTemplate>
</asp:Repeater>
