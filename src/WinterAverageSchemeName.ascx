<%@ Control Language="c#" Inherits="Welririx.Billing.WinterAverageSchemeName" %>
<wx:EditBox id="ebNodeName" runat="server" Component="WASetupDetails" Property="NodeName" />
