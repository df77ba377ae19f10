<%@ Control Language="c#" Inherits="Welririx.Billing.WinterAverageSchemesPopup" %>
<wx:EditBox id="SearchEdit_ebWASetupScheme" runat="server" />
<wx:Grid id="grdWASetupSchemes" runat="server" KeyColumn="WASetupKey" Columns="WASetupKey,NodeName" OnClick="OnSelectWASetup" />
<wx:Button id="btnSelect" runat="server" Text="Select" OnClick="OnSelectWASetup" />
