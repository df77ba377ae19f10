<%@ Control Language="c#" Inherits="Welririx.Billing.WinterAverageSchemeDetails" %>
<wx:GroupArea id="gaMain" runat="server">
  <wx:EditBox id="ebNodeName" runat="server" Component="WASetupDetails" Property="NodeName" />
  <wx:CheckBox id="chkJan" runat="server" Component="WASetupDetails" Property="UseJanAsWinterMonth" />
  <wx:CheckBox id="chkFeb" runat="server" Component="WASetupDetails" Property="UseFebAsWinterMonth" />
  <wx:CheckBox id="chkMar" runat="server" Component="WASetupDetails" Property="UseMarchAsWinterMonth" />
  <wx:CheckBox id="chkApr" runat="server" Component="WASetupDetails" Property="UseAprilAsWinterMonth" />
  <wx:CheckBox id="chkMay" runat="server" Component="WASetupDetails" Property="UseMayAsWinterMonth" />
  <wx:CheckBox id="chkJun" runat="server" Component="WASetupDetails" Property="UseJunAsWinterMonth" />
  <wx:CheckBox id="chkJul" runat="server" Component="WASetupDetails" Property="UseJulyAsWinterMonth" />
  <wx:CheckBox id="chkAug" runat="server" Component="WASetupDetails" Property="UseAugAsWinterMonth" />
  <wx:CheckBox id="chkSep" runat="server" Component="WASetupDetails" Property="UseSepAsWinterMonth" />
  <wx:CheckBox id="chkOct" runat="server" Component="WASetupDetails" Property="UseOctAsWinterMonth" />
  <wx:CheckBox id="chkNov" runat="server" Component="WASetupDetails" Property="UseNovAsWinterMonth" />
  <wx:CheckBox id="chkDec" runat="server" Component="WASetupDetails" Property="UseDecAsWinterMonth" />
  <wx:CheckBox id="chkInterimAvg" runat="server" Component="WASetupDetails" Property="UseInterimAverage" OnClick="OnCheckChangeInterimAverage" />
  <wx:EditBox id="ebInterimAvg" runat="server" Component="WASetupDetails" Property="InterimAverage" Enabled="false" />
  <wx:CheckBox id="chkClassAvg" runat="server" Component="WASetupDetails" Property="UseClassAverage" />
  <wx:CheckBox id="chkCopyPrevAccount" runat="server" Component="WASetupDetails" Property="CopyFromPreviousAccount" />
  <wx:EditBox id="ebFormula" runat="server" Component="WASetupDetails" Property="FormulaKey.HandlerDisplayName" />
  <wx:Button id="btnFormula" runat="server" Text="..." OnClick="OnClickWASetupFormulaPopup" />
</wx:GroupArea>
