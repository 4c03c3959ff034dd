<%@ Page Language="C#" CodeFile="Controls.aspx.cs" Inherits="ControlsPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Controls</title></head>
<body>
<form id="form1" runat="server">
<h2>ShowHide</h2>
<cms:ShowHide ID="showHide" runat="server" TemplatePath="~/Templates/ShowHide.ascx"
    CommandName="Toggle" CommandArgument="details" OnShow="ShowHide_Command" OnHide="ShowHide_Command" />
<asp:Panel ID="details" runat="server">Details</asp:Panel>
<asp:Label ID="showHideEvent" runat="server" />

<h2>TemplatedRadioButtonList</h2>
<cms:TemplatedRadioButtonList ID="colours" runat="server" OnItemDataBound="Colours_ItemDataBound">
    <HeaderTemplate><div class="colours"></HeaderTemplate>
    <ItemTemplate><label><%# Eval("Name") %></label></ItemTemplate>
    <ToggleTemplate>More about this colour</ToggleTemplate>
    <FooterTemplate></div></FooterTemplate>
</cms:TemplatedRadioButtonList>
<asp:Label ID="selectedColour" runat="server" />

<h2>OptgroupDropDownList</h2>
<cms:OptgroupDropDownList ID="food" runat="server" />

<h2>DateTimeLiteral</h2>
<cms:DateTimeLiteral ID="date" runat="server" Text="2009-01-21 10:30" DateFormatString="dd MMM yyyy, HH:mm" />

<h2>CustomObjectLiteral</h2>
<cms:CustomObjectLiteral ID="price" runat="server" Text="1234.5" DataFormatString="{0:N2}" />

<h2>TextBoxEx</h2>
<cms:TextBoxEx ID="name" runat="server" OnValidate="Name_Validate" />
<asp:Label ID="validated" runat="server" />

<h2>HintBox</h2>
<asp:PlaceHolder ID="hints" runat="server" />

<h2>HyperLink through HyperLinkControlAdapter</h2>
<asp:HyperLink ID="imageLink" runat="server" NavigateUrl="~/Default.aspx" Text="Home" ToolTip="Back home" />

<p><asp:Button ID="post" runat="server" Text="Post back" /></p>
</form>
</body>
</html>
