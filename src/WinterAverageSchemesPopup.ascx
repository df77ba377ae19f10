<%@ Control Language="c#" Inherits="Welririx.Billing.WinterAverageSchemesPopup" %>
<wx:EditBox id="SearchEdit_ebWASetupScheme" runat="server" CommonId="WASetup.NodeName" />
<wx:Button id="btnSearch" runat="server" Text="Search" OnClick="Search" />
<wx:Grid id="grdWASetupSchemes" runat="server" KeyColumn="WASetupKey" Columns="WASetupKey,NodeName" OnClick="OnSelectWASetup" />
<wx:Button id="btnSelect" runat="server" Text="Select" OnClick="OnSelectWASetup" />
