<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Navigation.aspx.cs" Inherits="NavigationPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Navigation controls</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Default.aspx">Back to the index</a></p>
        <p>Events: <asp:Label ID="events" runat="server" EnableViewState="false" /></p>

        <h2>Breadcrumb</h2>
        <cms:Breadcrumb ID="breadcrumb" runat="server" PathSeparatorTemplateUrl="~/Templates/BreadcrumbSeparator.ascx" />

        <h2>BackendBreadcrumb</h2>
        <backend:BackendBreadcrumb ID="backendBreadcrumb" runat="server" CurrentItemCssClass="current" />

        <h2>Pager</h2>
        <cms:Pager ID="pager" runat="server" PageCount="25" SelectedPage="1" PagesRange="6"
            LayoutTemplatePath="~/Templates/Pager.ascx" OnSelectedPageChanged="Pager_SelectedPageChanged" />
        <p><a href="Navigation.aspx?Page=1">Pages as URLs</a> | <a href="Navigation.aspx">Pages as postbacks</a></p>

        <h2>CmsWizard</h2>
        <cms:CmsWizard ID="wizard" runat="server" OnActiveStepChanged="Wizard_ActiveStepChanged" OnFinishButtonClick="Wizard_FinishButtonClick">
            <WizardSteps>
                <cms:CmsWizardStep runat="server" Title="Start">
                    <p>Step 1: start.</p>
                </cms:CmsWizardStep>
                <cms:CmsWizardStep runat="server" Title="Account" AllowReturn="false">
                    <p>Step 2: once past this step there is no way back to it.</p>
                </cms:CmsWizardStep>
                <cms:CmsWizardStep runat="server" Title="Confirm" StepType="Finish">
                    <p>Step 3: confirm.</p>
                </cms:CmsWizardStep>
                <cms:CmsWizardStep runat="server" Title="Done" StepType="Complete">
                    <p>Step 4: complete.</p>
                </cms:CmsWizardStep>
            </WizardSteps>
        </cms:CmsWizard>

        <h2>LetterSelector</h2>
        <cms:LetterSelector ID="letters" runat="server" />
    </form>
</body>
</html>
