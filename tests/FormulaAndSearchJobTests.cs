/*
 * Covers choosing a winter average formula for a detail node, editing the formula list in its
 * popup, and the scheme search popup that hands its chosen row back to the caller. Each test seeds
 * WASetup and CodeEventHandler rows directly, then drives the applets through Host and reads
 * grids, edit boxes and the database to check the result.
 */
using Welririx.UI.Web.Controls;
using Xunit;

/// <summary>Jobs 8, 11 and 12: formulas and the scheme lookup.</summary>
public class FormulaAndSearchJobTests : JobTest
{
    [Fact]
    public void PickFormula_PutsItIntoTheNodeAndSavesIt()
    {
        // The detail sits under the scheme Rates; AddNode gives it January and the class average,
        // so the later save passes validation.
        int l_iDetail = AddNode(AddNode(1, "Rates"), "Commercial", "Account.Class");
        AddFormula("Cold");
        int l_iMild = AddFormula("Mild");
        Host.Open(SETUP);
        Expand("2");
        Menu("3", "Modify");

        Host.Click("btnFormula");
        // Row 2 is the second formula added, Mild, as the value checked after OK shows.
        Host.Rows("grdFormula", 2);
        Host.Click("btnOK");
        Assert.Equal("Mild", Value("ebFormula"));
        Host.Click("btnSave");

        // The node stores the HandlerKey of Mild, not its name; clicking the node again reloads it
        // from the database.
        Assert.Equal(new[] { l_iMild.ToString() }, Db.Column("SELECT \"FormulaKey\" FROM \"WASetup\" WHERE \"WASetupKey\" = " + l_iDetail));
        ClickNode("3");
        Assert.Equal("Mild", Value("ebFormula"));
    }

    [Fact]
    public void FormulaPopup_ListsTheEventsFormulasAndAddsEditsAndDeletesThem()
    {
        AddFormula("Elsewhere", "OtherEvent");
        // The popup lists only the WinterAverageFormula handlers, so the one under OtherEvent is
        // not shown and the grid starts empty.
        Host.Open("Welririx.Billing.WinterAverageFormulaPopupApplet", "Welririx.Billing.WASetup", "WinterAverageFormula", "Formulas", "0", "0", "0");
        Assert.Empty(GridColumn("grdFormula", "gcDispName"));

        Host.Click("btnNew");
        Host.Set("ebDisplayName", "Mild");
        Host.Click("btnSave");
        Assert.Equal(new[] { "Mild" }, GridColumn("grdFormula", "gcDispName"));
        // The edit is keyed by the internal name in gcIntName, not by the display name.
        Host.Call("OnClickEditFormula", GridColumn("grdFormula", "gcIntName")[0]);
        Assert.Equal("Mild", Value("ebDisplayName"));
        Host.Set("ebDisplayName", "Cold");
        Host.Click("btnSave");
        Assert.Equal(new[] { "Cold" }, GridColumn("grdFormula", "gcDispName"));

        Host.DeleteRow("grdFormula", 1);
        Host.Click("btnDelete");
        Assert.Empty(Host.Errors);
        // Only the edited formula is deleted; the other event's handler stays in the table.
        Assert.Equal(new[] { "Elsewhere" }, Db.Column("SELECT \"HandlerDisplayName\" FROM \"CodeEventHandler\""));
    }

    [Fact]
    public void SchemeSearch_FindsTheSchemeOfThatNameAndHandsItBack()
    {
        int l_iRates = AddNode(1, "Rates");
        AddNode(l_iRates, "Residential", "Account.Class");
        int l_iScheme = AddNode(1, "Residential");

        // The name passed in fills the search box. Only the scheme Residential is listed, not the
        // detail of that name under Rates.
        Host.Open("Welririx.Billing.WinterAverageSchemesPopupApplet", "Residential");
        Assert.Equal("Residential", Value("SearchEdit_ebWASetupScheme"));
        Assert.Equal(new[] { l_iScheme.ToString() }, GridColumn("grdWASetupSchemes", "WASetupKey"));
        Host.Set("SearchEdit_ebWASetupScheme", "Rates");
        Host.Click("btnSearch");
        Assert.Equal(new[] { l_iRates.ToString() }, GridColumn("grdWASetupSchemes", "WASetupKey"));
        Host.Rows("grdWASetupSchemes", 1);
        Host.Click("btnSelect");

        Assert.Empty(Host.Windows);
        // Select closes the popup and returns the chosen GridRow, whose WASetupKey cell holds the
        // key as an int.
        Assert.Equal(l_iRates, ((GridState.GridRow)Host.Returned[0]).Cells["WASetupKey"].Value);
    }
}
