<%@ Page Language="c#" Inherits="Welririx.Billing.WinterAverageSelectScheme" %>
<wx:GroupArea id="gaNodeInfo" runat="server">
  <wx:Grid id="gdNodeInfo" runat="server" />
</wx:GroupArea>
<wx:NavigationBar id="nbNodeInfo" runat="server">
  <wx:Button id="button1" runat="server" Text="Select" OnClick="DefaultSelectRule" />
  <wx:Button id="button2" runat="server" Text="Close" OnClick="DefaultCloseRule" />
  <wx:Button id="button3" runat="server" Text="Help" />
</wx:NavigationBar>
