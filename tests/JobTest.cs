using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using Npgsql;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Server;
using Xunit;
using Page = Welririx.UI.Web.Controls.Page;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The database of the run: the schema loaded afresh once, the tables emptied before each test.</summary>
internal static class Db
{
    static Db()
    {
        foreach (string l_sFile in new[] { "WinterAverage.sql", "Welririx.sql" })
        {
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, l_sFile)));
        }
    }

    public static void Reset()
    {
        // RESTART IDENTITY makes keys start over each test. The tests rely on this when they name
        // nodes by fixed ids such as "2" and "3".
        Execute("TRUNCATE \"WASetup\", \"CodeEventHandler\" RESTART IDENTITY");
    }

    public static void Execute(string p_sSql)
    {
        // ExecuteReader also runs statements that return no rows; Read is then false at once and
        // the list stays empty.
        Column(p_sSql);
    }

    /// <summary>The first column of the rows, as text.</summary>
    public static List<string> Column(string p_sSql)
    {
        List<string> l_values = new List<string>();
        using (NpgsqlConnection l_connection = DataAccess.Open())
        using (NpgsqlDataReader l_reader = new NpgsqlCommand(p_sSql, l_connection).ExecuteReader())
        {
            while (l_reader.Read())
            {
                l_values.Add(Converter.CastToString(l_reader[0]));
            }
        }
        return l_values;
    }
}

/// <summary>A test of a job: a user with all three access ids, driving the applets through the host.</summary>
public abstract class JobTest
{
    protected const string SETUP = "Welririx.Billing.ManageWinterAverageApplet";
    protected const string TREE = "trWinterAverageSetup";

    /// <summary>
    /// xUnit makes a new instance per test, so each test gets a new host and, through the
    /// constructor, an emptied database.
    /// </summary>
    protected Host Host = new Host(35640, 35641, 35642);

    protected JobTest()
    {
        Db.Reset();
    }

    /// <summary>Inserts a node; a detail gets January and the class average, so that it validates.</summary>
    protected static int AddNode(int p_iBranchKey, string p_sName, string p_sNodeSource = "", int p_iSortOrder = 0)
    {
        // A node under branch 1 is a scheme and gets both flags false. Any deeper node is a detail
        // and gets both true. For example, AddNode(2, "Commercial", "Account.Class") stores true,
        // true.
        return int.Parse(Db.Column(string.Format("INSERT INTO \"WASetup\" (\"BranchKey\", \"NodeName\", \"NodeSource\", \"SortOrder\", " +
            "\"UseJanAsWinterMonth\", \"UseClassAverage\") VALUES ({0}, '{1}', '{2}', {3}, {4}, {4}) RETURNING \"WASetupKey\"",
            p_iBranchKey, p_sName, p_sNodeSource, p_iSortOrder, p_iBranchKey > 1 ? "true" : "false"))[0]);
    }

    protected static int AddFormula(string p_sName, string p_sEvent = "WinterAverageFormula")
    {
        // Only formulas of the default event belong to the winter average popups. Pass another
        // event to add one they must not show.
        return int.Parse(Db.Column("INSERT INTO \"CodeEventHandler\" (\"ProductFamilyName\", \"BusinessObjectName\", \"EventName\", " +
            "\"HandlerDisplayName\") VALUES ('Billing', 'WASetup', '" + p_sEvent + "', '" + p_sName + "') RETURNING \"HandlerKey\"")[0]);
    }

    /// <summary>The text of a string id of the winter average applets.</summary>
    protected static string Text(string p_sId)
    {
        return Strings.LoadLocalString(p_sId, new WASetup());
    }

    protected WebControl Control(string p_sId)
    {
        // Throws when no window is open or the control is not a WebControl.
        return (WebControl)Host.ActiveWindow.Page.FindContaining(p_sId);
    }

    protected string Value(string p_sId)
    {
        return Converter.CastToString(Page.ValueOf(Control(p_sId)));
    }

    /// <summary>The view swapped into the main screen's container.</summary>
    protected string View
    {
        get { return Control("uccWinterAverage").Attributes["View"]; }
    }

    /// <summary>The text of the last message box.</summary>
    protected string Box
    {
        // The host clears its commands at the start of each action, so this is null unless the
        // last action showed a box.
        get { return Host.Commands.OfType<CmdShowMessageBox>().Select(b => b.Text).LastOrDefault(); }
    }

    protected List<string> GridColumn(string p_sGridId, string p_sColumn)
    {
        return ((Grid)Control(p_sGridId)).Data.Rows.Cast<System.Data.DataRow>().Select(r => Converter.CastToString(r[p_sColumn])).ToList();
    }

    /// <summary>The nodes the last action added under the parent.</summary>
    protected List<string> TreeNodes(string p_sParentId)
    {
        // Same rule: call right after the Open or Expand whose nodes are wanted.
        return Host.Commands.OfType<CmdAddTreeNode>().Where(c => c.ParentNodeId == p_sParentId).Select(c => c.Node.Text).ToList();
    }

    protected List<string> Menu(string p_sNodeId)
    {
        MenuCommandCollection l_menu;
        // A node with no menu gives an empty list rather than throwing.
        return ((Tree)Control(TREE)).Menus.TryGetValue(p_sNodeId, out l_menu) ? l_menu.Select(m => m.Text).ToList() : new List<string>();
    }

    /// <summary>Picks the node's menu command that starts with the text.</summary>
    protected void Menu(string p_sNodeId, string p_sText)
    {
        // When no text matches, FindIndex gives -1, so index 0 reaches Host.Menu. The host then
        // records an error instead of throwing.
        Host.Menu(p_sNodeId, Menu(p_sNodeId).FindIndex(t => t.StartsWith(p_sText)) + 1);
    }

    protected void Expand(string p_sNodeId)
    {
        // The action node must be set before OnExpandNode is raised, since Call runs the event at
        // once.
        Host.Node(TREE, p_sNodeId);
        Host.Call("OnExpandNode");
    }

    protected void ClickNode(string p_sNodeId)
    {
        Host.Node(TREE, p_sNodeId);
        Host.Click(TREE);
    }
}
