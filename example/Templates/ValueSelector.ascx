<%@ Control Language="C#" %>
<%-- The example's ValueSelector template: the two mode radio buttons and the panel with the list the client script fills. --%>
<asp:RadioButton ID="selectAllItems" runat="server" GroupName="mode" />
<asp:RadioButton ID="selectSpecificItems" runat="server" GroupName="mode" />
<div id="availableItemsPanel" runat="server">
    <ul id="availableItemsList" runat="server"></ul>
</div>
