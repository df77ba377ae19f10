<%@ Page Language="c#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in view of the Welririx formula editor. --%>
<wx:EditBox id="ebDisplayName" runat="server" Component="Formula" Property="HandlerDisplayName" />
<wx:EditBox id="ebText" runat="server" Component="Formula" Property="HandlerText" />
<wx:NavigationBar id="nbCodeEvent" runat="server">
  <wx:Button id="btnSave" runat="server" Text="Save" OnClick="DefaultSaveRule" />
  <wx:Button id="btnClose" runat="server" Text="Close" OnClick="DefaultCloseRule" />
</wx:NavigationBar>
