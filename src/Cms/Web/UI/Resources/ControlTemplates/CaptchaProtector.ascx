<asp:Image ID="CaptchaImage" runat="server" />
<asp:Label ID="CaptchaTextBoxLabel" runat="server" AssociatedControlID="CaptchaTextBox" />
<asp:TextBox ID="CaptchaTextBox" runat="server" />
