/*
 * Drives the winter average setup screen through the host as a user would. The tests check the
 * tree nodes, the menus, the swapped views, the validation messages and the rows left in WASetup.
 * Each test seeds rows with AddNode, and the tree node ids follow the keys, so the first scheme
 * shows as node "2". Menus are picked by the start of a command's text, message boxes are read
 * through Box, and confirmations are answered with Host.Answer.
 */
using System.Linq;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Server;
using Xunit;

/// <summary>Jobs 1-7, 9 and 10: the winter average setup screen and its create and select windows.</summary>
public class SetupJobTests : JobTest
{
    [Fact]
    public void Open_ShowsTheSchemesWithTheMenusTheUserMayUse()
    {
        Host.Open(SETUP);
        Assert.Equal(Text("TabTitle"), Host.ActiveWindow.Title);
        Assert.False(Control("btnSave").Enabled);
        // With an empty table the root reports that it has no more children.
        Assert.Contains(Host.Commands.OfType<CmdNoMoreTreeNodes>(), c => c.NodeId == "Root");
        Assert.Equal(new[] { Text("CREATEWASetup") }, Menu("Root"));

        AddNode(1, "Rates");
        // A host holding only the second access id gets no create command on Root, but still gets
        // Modify on the scheme.
        Host = new Host(35641);
        Host.Open(SETUP);
        Assert.Equal(new[] { "Rates" }, TreeNodes("Root"));
        Assert.Empty(Menu("Root"));
        Assert.Equal(new[] { "Modify Rates Scheme" }, Menu("2"));
    }

    [Fact]
    public void Expand_ListsTheChildrenInSortOrderWithOtherLast()
    {
        int l_iScheme = AddNode(1, "Rates");
        AddNode(l_iScheme, "OTHER", "Account.Class", 1);
        int l_iResidential = AddNode(l_iScheme, "Residential", "Account.Class", 3);
        AddNode(l_iScheme, "Commercial", "Account.Class", 2);
        AddNode(l_iResidential, "North", "Account.District");
        Host.Open(SETUP);

        Expand("2");

        // Children come in SortOrder, but OTHER goes last even though its SortOrder is 1.
        Assert.Equal(new[] { "Commercial", "Residential", "OTHER" }, TreeNodes("2"));
        Assert.Equal("Add to Account Class Details", Menu("4")[0]);
        // OTHER has no children, so it offers Create and Modify but no Remove.
        Assert.Equal(new[] { "Create OTHER Details", "Modify OTHER Detail" }, Menu("3"));
        Expand("4");
        // North, a leaf, can be modified and removed.
        Assert.Equal(new[] { "Modify North Detail", "Remove North Detail" }, Menu("6"));
    }

    [Fact]
    public void Create_SavesANewSchemeAndRefusesADuplicateName()
    {
        Host.Open(SETUP);
        for (int i = 0; i < 2; i++)
        {
            Host.Menu("Root", 1);
            Host.Set("ebNodeName", "Rates");
            Host.Click("btnSave");
        }

        // The second save with the same name is refused with a message box, and only one row, key
        // 2 under branch 1, is stored.
        Assert.Equal(Text("ALREADYExistSetup"), Box);
        Assert.Equal(new[] { "2|1" }, Db.Column("SELECT \"WASetupKey\" || '|' || \"BranchKey\" FROM \"WASetup\""));
    }

    [Fact]
    public void ViewNode_ShowsTheSchemeNameOrTheDisabledDetailsOrABlankPage()
    {
        AddNode(AddNode(1, "Rates"), "Commercial", "Account.Class");
        Host.Open(SETUP);
        Expand("2");

        ClickNode("2");
        Assert.EndsWith("WinterAverageSchemeName.ascx", View);
        Assert.Equal("Rates", Value("ebNodeName"));
        Assert.False(Control("ebNodeName").Enabled);

        ClickNode("3");
        Assert.EndsWith("WinterAverageSchemeDetails.ascx", View);
        Assert.Equal("True", Value("chkJan"));
        // Every non-button control of a detail is disabled while it is only viewed.
        Assert.All(Control("gaMain").Controls.OfType<WebControl>().Where(c => !(c is System.Web.UI.WebControls.Button)), c => Assert.False(c.Enabled, c.ID));

        ClickNode("Root");
        Assert.EndsWith("WinterAverageBlankPage.ascx", View);
    }

    [Fact]
    public void ModifyDetail_ValidatesPriorityThenMonthsThenStoresAndCancelReloads()
    {
        int l_iDetail = AddNode(AddNode(1, "Rates"), "Commercial", "Account.Class");
        Host.Open(SETUP);
        Expand("2");
        Menu("3", "Modify");

        // Clearing the class average leaves no average chosen, which is checked before anything
        // else.
        Host.Set("chkClassAvg", "false");
        Host.Click("btnSave");
        Assert.Equal(Text("PRIORITYNotSelected"), Box);
        Host.Set("chkInterimAvg", "true");
        // The click applies the change and enables an empty interim box, so the next save fails on
        // the zero check before the months are checked.
        Host.Click("chkInterimAvg");
        Host.Click("btnSave");
        Assert.Equal(Text("NONZero"), Box);
        Host.Set("ebInterimAvg", "12.5");
        Host.Set("chkJan", "false");
        Host.Click("btnSave");
        Assert.Equal(Text("MONTHNotSelected"), Box);
        Host.Set("chkFeb", "true");
        Host.Click("btnSave");

        Assert.Null(Box);
        // The row holds February, the interim average of 12.5 and no class average, in place of
        // the seeded January and class average.
        Assert.Equal(new[] { "f|t|t|12.5|f" }, Db.Column("SELECT concat_ws('|', \"UseJanAsWinterMonth\", \"UseFebAsWinterMonth\", " +
            "\"UseInterimAverage\", \"InterimAverage\", \"UseClassAverage\") FROM \"WASetup\" WHERE \"WASetupKey\" = " + l_iDetail));

        Host.Click("btnEdit");
        Host.Set("ebNodeName", "Changed");
        // Cancel throws away the unsaved name, reloads the stored one and disables Save again.
        Host.Click("btnCancel");
        Assert.Equal("Commercial", Value("ebNodeName"));
        Assert.False(Control("btnSave").Enabled);
    }

    [Fact]
    public void AddDetails_CreateAndSelectWindowsAddTheChosenValuesAndOther()
    {
        AddNode(1, "Rates");
        int l_iFormula = AddFormula("Mild");
        Host.Open(SETUP);
        Menu("2", "Create");
        Assert.Equal(new[] { "Account.Class", "Account.District" }, GridColumn("grdWAAccount", "gcNodeSource"));

        Host.Click("btnSave");
        // Saving with no source row chosen is refused before anything is stored.
        Assert.Equal(Text("ROWNotSelectedInGrid"), Box);
        Host.Rows("grdWAAccount", 1);
        Host.Set("chkJan", "true");
        Host.Set("chkClassAvg", "true");
        Host.Click("btnFormula");
        Host.Rows("grdFormula", 1);
        Host.Click("btnOK");
        Host.Click("btnSave");
        Assert.Equal(new[] { "Commercial", "Industrial", "Residential" }, GridColumn("gdNodeInfo", "gcWASetupAccount"));
        // Rows 1 and 3 are Commercial and Residential. Confirming adds them, followed by OTHER,
        // with SortOrder 1 to 3, and each takes the January, class average and formula choices.
        Host.Rows("gdNodeInfo", 1, 3);
        Host.Click("button1");

        // Only the main screen is left open after the select window closes.
        Assert.Single(Host.Windows);
        Assert.Equal(new[] { "Commercial", "Residential", "OTHER" }, TreeNodes("2"));
        Assert.Equal(new[] { "Commercial|1|Account.Class|t|t|" + l_iFormula, "Residential|2|Account.Class|t|t|" + l_iFormula, "OTHER|3|Account.Class|t|t|" + l_iFormula },
            Db.Column("SELECT concat_ws('|', \"NodeName\", \"SortOrder\", \"NodeSource\", \"UseJanAsWinterMonth\", \"UseClassAverage\", \"FormulaKey\") " +
            "FROM \"WASetup\" WHERE \"BranchKey\" = 2 ORDER BY \"SortOrder\""));

        Menu("2", "Add to");
        // "Add to" offers only the Account.Class value that has no node yet.
        Assert.Equal(new[] { "Industrial" }, GridColumn("gdNodeInfo", "gcWASetupAccount"));
        Host.Click("button2");
        Menu("3", "Create");
        Assert.Equal(new[] { "Account.District" }, GridColumn("grdWAAccount", "gcNodeSource"));
        Host.Open("Welririx.Billing.WinterAverageCreateSchemeApplet", "2");
        // Once Account.Class is used in the scheme, only Account.District is offered, both from
        // node 3's menu and when the create applet is opened directly with key 2.
        Assert.Equal(new[] { "Account.District" }, GridColumn("grdWAAccount", "gcNodeSource"));
    }

    [Fact]
    public void Remove_KeepsANodeWithChildrenAndRenumbersTheSiblingsOfARemovedOne()
    {
        int l_iScheme = AddNode(1, "Rates");
        AddNode(l_iScheme, "Commercial", "Account.Class", 1);
        AddNode(l_iScheme, "Residential", "Account.Class", 2);
        AddNode(l_iScheme, "OTHER", "Account.Class", 3);
        AddNode(1, "Spare");
        Host.Open(SETUP);
        // Node 6 is the childless scheme Spare; confirming removes it and leaves only Rates at the
        // root.
        Menu("6", "Remove");
        Host.Answer("Yes");
        Assert.Equal(new[] { "Rates" }, TreeNodes("Root"));
        Expand("2");

        Menu("2", "Remove");
        Assert.Equal(Text("REMOVEConfirm"), Box);
        Host.Answer("Yes");
        // Removal is asked for first, then refused because Rates still has children.
        Assert.Equal(Text("HASChildNodes"), Box);
        Menu("3", "Remove");
        Host.Answer("No");
        // Answering No keeps all four rows.
        Assert.Equal("4", Db.Column("SELECT count(*) FROM \"WASetup\"")[0]);

        Menu("3", "Remove");
        Host.Answer("Yes");
        Assert.Equal(new[] { "Residential", "OTHER" }, TreeNodes("2"));
        // After Commercial is removed, the remaining siblings are renumbered from 1 with no gap.
        Assert.Equal(new[] { "Residential|1", "OTHER|2" },
            Db.Column("SELECT \"NodeName\" || '|' || \"SortOrder\" FROM \"WASetup\" WHERE \"BranchKey\" = 2 ORDER BY \"SortOrder\""));
    }

    [Fact]
    public void InterimAverageCheckBox_EnablesAndRequiresTheBoxOrClearsAndDisablesIt()
    {
        AddNode(AddNode(1, "Rates"), "Commercial", "Account.Class");
        Host.Open(SETUP);
        Expand("2");
        Menu("3", "Modify");

        Host.Set("chkInterimAvg", "true");
        Host.Click("chkInterimAvg");
        Assert.True(Control("ebInterimAvg").Enabled);
        // While checked, the interim box is enabled and required.
        Assert.Equal("True", Control("ebInterimAvg").Attributes["Required"]);
        Host.Set("ebInterimAvg", "7");
        Host.Set("chkInterimAvg", "false");
        Host.Click("chkInterimAvg");
        Assert.False(Control("ebInterimAvg").Enabled);
        // Unchecking clears the value typed in and disables the box.
        Assert.Equal("", Value("ebInterimAvg"));

        Menu("3", "Create");
        Host.Set("chkInterimAvg", "true");
        Host.Click("chkInterimAvg");
        // The create window handles the checkbox the same way.
        Assert.True(Control("ebInterimAvg").Enabled);
    }

    [Fact]
    public void Close_ClosesTheScreen()
    {
        Host.Open(SETUP);
        Host.Click("btnClose");
        // Close removes the screen's window, leaving none open.
        Assert.Empty(Host.Windows);
    }
}
