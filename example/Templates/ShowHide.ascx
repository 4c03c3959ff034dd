<%@ Control Language="C#" %>
<asp:PlaceHolder ID="showHolder" runat="server"><asp:LinkButton ID="hideLink" runat="server" Text="Hide details" /></asp:PlaceHolder>
<asp:PlaceHolder ID="hideHolder" runat="server" Visible="false"><asp:LinkButton ID="showLink" runat="server" Text="Show details" /></asp:PlaceHolder>
