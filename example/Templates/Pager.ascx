<%@ Control Language="C#" %>
<%-- Layout of the example's Pager: the link-button repeater serves postback mode, the hyperlink repeater URL mode. --%>
<asp:Repeater ID="PageRepeaterLinkButton" runat="server">
    <HeaderTemplate><div class="pager"><asp:LinkButton ID="PreviousPage" runat="server" Text="&laquo; Previous" /></HeaderTemplate>
    <ItemTemplate> <asp:LinkButton ID="SingleItem" runat="server" /></ItemTemplate>
    <FooterTemplate> <asp:LinkButton ID="NextPage" runat="server" Text="Next &raquo;" /></div></FooterTemplate>
</asp:Repeater>
<asp:Repeater ID="PageRepeaterHyperLink" runat="server">
    <HeaderTemplate><div class="pager"><asp:HyperLink ID="PreviousPage" runat="server" Text="&laquo; Previous" /></HeaderTemplate>
    <ItemTemplate> <asp:HyperLink ID="SingleItem" runat="server" /></ItemTemplate>
    <FooterTemplate> <asp:HyperLink ID="NextPage" runat="server" Text="Next &raquo;" /></div></FooterTemplate>
</asp:Repeater>
