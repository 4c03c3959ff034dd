<%@ Control Language="C#" %>
<%-- The designer template the CMS host supplies for SpamProtectorControlDesigner. Each ID names the
     SpamProtector property it edits; the drop-down values are the CaptchaImage enum member names. --%>
<ul class="spamOptions">
    <li id="CaptchaListItem" runat="server" class="spamOption">
        <asp:CheckBox ID="EnableCaptcha" runat="server" Text="CAPTCHA" />
        <div>
            <asp:Image ID="CaptchaImage" runat="server" AlternateText="Sample CAPTCHA" />
            <asp:Button ID="CaptchaRefreshButton" runat="server" Text="Refresh" />
        </div>
        <label>Width <asp:TextBox ID="CaptchaImageWidth" runat="server" /></label>
        <label>Height <asp:TextBox ID="CaptchaImageHeight" runat="server" /></label>
        <label>Minutes valid (0: no limit) <asp:TextBox ID="CaptchaMaxTimeout" runat="server" /></label>
        <label>Characters
            <asp:DropDownList ID="CaptchaLength" runat="server">
                <asp:ListItem>3</asp:ListItem>
                <asp:ListItem>4</asp:ListItem>
                <asp:ListItem>5</asp:ListItem>
                <asp:ListItem>6</asp:ListItem>
                <asp:ListItem>7</asp:ListItem>
                <asp:ListItem>8</asp:ListItem>
            </asp:DropDownList>
        </label>
        <label>Character set
            <asp:DropDownList ID="CaptchaPossibleChars" runat="server">
                <asp:ListItem>LettersAndNumbers</asp:ListItem>
                <asp:ListItem>Letters</asp:ListItem>
                <asp:ListItem>Numbers</asp:ListItem>
            </asp:DropDownList>
        </label>
        <label>Font
            <asp:DropDownList ID="CaptchaFontFamilyName" runat="server">
                <asp:ListItem>Random</asp:ListItem>
                <asp:ListItem>SansSerif</asp:ListItem>
                <asp:ListItem>Serif</asp:ListItem>
                <asp:ListItem>Monospace</asp:ListItem>
            </asp:DropDownList>
        </label>
        <label>Font warp
            <asp:DropDownList ID="CaptchaFontWarp" runat="server">
                <asp:ListItem>None</asp:ListItem>
                <asp:ListItem>Low</asp:ListItem>
                <asp:ListItem>Medium</asp:ListItem>
                <asp:ListItem>High</asp:ListItem>
                <asp:ListItem>Extreme</asp:ListItem>
            </asp:DropDownList>
        </label>
        <label>Background noise
            <asp:DropDownList ID="CaptchaBackgroundNoise" runat="server">
                <asp:ListItem>None</asp:ListItem>
                <asp:ListItem>Low</asp:ListItem>
                <asp:ListItem>Medium</asp:ListItem>
                <asp:ListItem>High</asp:ListItem>
                <asp:ListItem>Extreme</asp:ListItem>
            </asp:DropDownList>
        </label>
        <label>Line noise
            <asp:DropDownList ID="CaptchaLineNoise" runat="server">
                <asp:ListItem>None</asp:ListItem>
                <asp:ListItem>Low</asp:ListItem>
                <asp:ListItem>Medium</asp:ListItem>
                <asp:ListItem>High</asp:ListItem>
                <asp:ListItem>Extreme</asp:ListItem>
            </asp:DropDownList>
        </label>
    </li>
    <li class="spamOption">
        <asp:CheckBox ID="EnableAutoDiscovery" runat="server" Text="Auto bot discovery" />
        <ul>
            <li>
                <asp:CheckBox ID="EnableMinTimeout" runat="server" Text="Minimum submission time" />
                <label>Seconds <asp:TextBox ID="MinTimeout" runat="server" /></label>
            </li>
            <li>
                <asp:CheckBox ID="EnableHiddenTextBox" runat="server" Text="Hidden text box" />
                <label>Label <asp:TextBox ID="HiddenTextBoxLabel" runat="server" /></label>
            </li>
        </ul>
    </li>
</ul>
