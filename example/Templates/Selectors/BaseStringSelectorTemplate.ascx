<%@ Control Language="C#" %>
<%-- BaseStringSelector's template in this host: "list" switches all/specific, each row's check box carries StringValue. --%>
<asp:RadioButtonList ID="list" runat="server" AutoPostBack="true" RepeatLayout="Flow">
    <asp:ListItem Value="all" />
    <asp:ListItem Value="specific" />
</asp:RadioButtonList>
<asp:Panel ID="repeaterPanel" runat="server" CssClass="selectorItems">
    <asp:Repeater ID="repeater" runat="server">
        <ItemTemplate>
            <div><asp:CheckBox ID="selectedCheckbox" runat="server" StringValue='<%# Eval("Name") %>' Text='<%# Eval("Name") %>' /></div>
        </ItemTemplate>
    </asp:Repeater>
</asp:Panel>
<asp:PlaceHolder ID="emptyMessageHolder" runat="server"><asp:Literal ID="emptyMessage" runat="server" /></asp:PlaceHolder>
