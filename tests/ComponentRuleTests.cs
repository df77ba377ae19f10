/*
 * Calls the WASetup components directly: a key lookup that finds no row succeeds, and loads with
 * bad input fail.
 */
using System.Collections;
using System.Data;
using Welririx.Billing;
using Welririx.Core.Data.Paging;
using Xunit;

/// <summary>The business components' rules that the jobs rest on, where no job reaches them.</summary>
public class ComponentRuleTests : JobTest
{
    [Fact]
    public void LoadByKeyOfAKeyWithNoRowLoadsNothingAndIsNoError()
    {
        WASetup l_objWASetup = new WASetup();
        l_objWASetup.WASetupKey = 99;
        l_objWASetup.NodeName = "Unsaved";

        // After Db.Reset, key 99 has no row, so success means an empty lookup is not an error and
        // NodeName keeps its set value.
        Assert.True(l_objWASetup.LoadByKey().IsSuccess);
        Assert.Equal("Unsaved", l_objWASetup.NodeName);
    }

    [Fact]
    public void LoadsFailForAMissingConfigOrANodeSourceThatIsNotTableColumn()
    {
        DataTable l_dtSchemes = new DataTable();
        DataSetPager l_objList = null;

        Assert.False(new WASetupCollection().LoadWAAccountSchemes("NoSuchConfig", ref l_dtSchemes).IsSuccess);
        // The node source must have the form table.column, so "Account" fails.
        Assert.False(new WASetup().LoadNodeDetailList("Account", ref l_objList, new ArrayList()).IsSuccess);
    }
}
