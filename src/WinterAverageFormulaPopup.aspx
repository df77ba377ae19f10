<%@ Page Language="c#" Inherits="Welririx.Billing.WinterAverageFormulaPopup" %>
<wx:Grid id="grdFormula" runat="server" KeyColumn="gcIntName" Columns="gcDispName" OnClick="OnDblClickFormulaGrid" />
<wx:NavigationBar id="PageNavBar" runat="server">
  <wx:Button id="btnOK" runat="server" Text="OK" OnClick="OnNavigationSelect" />
  <wx:Button id="btnNew" runat="server" Text="New" OnClick="OnClickNewFormula" />
  <wx:Button id="btnDelete" runat="server" Text="Delete" OnClick="OnClickDeleteFormula" />
  <wx:Button id="btnCancel" runat="server" Text="Cancel" OnClick="DefaultCloseRule" />
</wx:NavigationBar>
