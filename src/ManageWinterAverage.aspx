<%@ Page Language="c#" Inherits="Welririx.Billing.ManageWinterAverage" %>
<wx:GroupBox id="gbServiceDefinitionSetupTree" runat="server">
  <wx:Tree id="trWinterAverageSetup" runat="server" OnClick="OnClickWinterAverageSetupNode" OnExpand="OnExpandNode" />
</wx:GroupBox>
<wx:Splitter id="Splitter1" runat="server" />
<wx:GroupBox id="GroupArea1" runat="server">
  <wx:UserControlContainer id="uccWinterAverage" runat="server" />
  <wx:NavigationBar id="nbServiceDefinition" runat="server">
    <wx:Button id="btnEdit" runat="server" Text="Edit" OnClick="InfoEditButtonClicked" />
    <wx:Button id="btnSave" runat="server" Text="Save" OnClick="DefaultSaveRule" />
    <wx:Button id="btnCancel" runat="server" Text="Cancel" OnClick="OnClickCancelNodeInformation" />
    <wx:Button id="btnClose" runat="server" Text="Close" OnClick="OnCloseWASetup" />
  </wx:NavigationBar>
</wx:GroupBox>
