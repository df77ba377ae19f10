// Stand-in for the Welririx application framework's web controls (derived from System.Web's own), the
// client state of trees and grids, and the commands an applet sends to the client. Nothing is rendered:
// the host applies each command to the loaded view and reports it.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Server;

    /// <summary>The page of a window: the root of its loaded view.</summary>
    public class Page : System.Web.UI.Page
    {
        internal Host m_Host;

        /// <summary>Queues a command for the client; the host applies and reports it after the event.</summary>
        public Result AddCommand(Command p_Command)
        {
            m_Host.Queue(this, p_Command);
            return Result.Success;
        }

        /// <summary>Every control of the view, into swapped-in user controls.</summary>
        public IEnumerable<Control> AllControls()
        {
            return Descendants(this);
        }

        /// <summary>The control of that id.</summary>
        public Control Find(string p_sId)
        {
            // Searches every descendant, past naming containers, whereas System.Web's FindControl
            // stops at them. When ids repeat, the first control in depth-first document order
            // wins.
            return AllControls().FirstOrDefault(c => c.ID == p_sId);
        }

        /// <summary>The control of that id or decorated name, else the first whose decorated name contains it.</summary>
        public Control FindContaining(string p_sName)
        {
            return AllControls().FirstOrDefault(c => c.ID == p_sName || DecoratedName(c) == p_sName)
                ?? AllControls().FirstOrDefault(c => c.ID != null && DecoratedName(c).Contains(p_sName));
        }

        /// <summary>The control's id prefixed with the containers it was swapped into.</summary>
        public string DecoratedName(Control p_Control)
        {
            // Only UserControlContainer ancestors add a prefix, joined with an underscore, whereas
            // ASP.NET builds ClientID from the naming containers. For example, a control Amount
            // swapped into container Detail gives Detail_Amount.
            string l_sName = p_Control.ID;
            for (Control l_parent = p_Control.Parent; l_parent != null; l_parent = l_parent.Parent)
            {
                if (l_parent is UserControlContainer)
                {
                    l_sName = l_parent.ID + "_" + l_sName;
                }
            }
            return l_sName;
        }

        /// <summary>What the client posts for a control.</summary>
        public static object ValueOf(Control p_Control)
        {
            // A DropDownBox or any other control not listed gives null here, though an ASP.NET
            // drop-down list posts its selected value.
            if (p_Control is Tree) return ((Tree)p_Control).State;
            if (p_Control is Grid) return new GridState((Grid)p_Control);
            if (p_Control is System.Web.UI.WebControls.CheckBox) return ((System.Web.UI.WebControls.CheckBox)p_Control).Checked;
            if (p_Control is TextBox) return ((TextBox)p_Control).Text;
            return null;
        }

        internal static void SetValue(Control p_Control, object p_objValue)
        {
            // Only check boxes and text boxes take a value here. A value sent to a drop-down list
            // or any other control is dropped without error.
            if (p_Control is System.Web.UI.WebControls.CheckBox)
            {
                ((System.Web.UI.WebControls.CheckBox)p_Control).Checked = Convert.ToBoolean(p_objValue);
            }
            else if (p_Control is TextBox)
            {
                ((TextBox)p_Control).Text = Converter.CastToString(p_objValue);
            }
        }

        private static IEnumerable<Control> Descendants(Control p_Root)
        {
            foreach (Control l_child in p_Root.Controls)
            {
                yield return l_child;
                foreach (Control l_descendant in Descendants(l_child))
                {
                    yield return l_descendant;
                }
            }
        }
    }

    public class GroupArea : Panel { }

    public class GroupBox : Panel { }

    public class Splitter : Panel { }

    public class NavigationBar : Panel { }

    /// <summary>Holds the user control swapped into it.</summary>
    public class UserControlContainer : Panel { }

    public class EditBox : TextBox { }

    public class DropDownBox : DropDownList { }

    public class CheckBox : System.Web.UI.WebControls.CheckBox { }

    public class Button : System.Web.UI.WebControls.Button { }

    public class TreeNodeWeb
    {
        public TreeNodeWeb(string p_sId, string p_sText)
        {
            Id = p_sId;
            Text = p_sText;
        }

        public string Id { get; private set; }
        public string Text { get; private set; }
        public bool MightHaveChildren { get; set; }
    }

    /// <summary>The node the user acts on.</summary>
    public class TreeSelectionState
    {
        public string ActionNodeId { get; set; }
    }

    /// <summary>A tree: its root node, and the nodes and context menus the client was sent.</summary>
    public class Tree : WebControl
    {
        internal readonly TreeSelectionState State = new TreeSelectionState();
        internal readonly Dictionary<string, string> Parents = new Dictionary<string, string>();

        public Tree()
        {
            RootNode = new TreeNodeWeb("Root", NullDefault.StringDefault);
            Menus = new Dictionary<string, MenuCommandCollection>();
        }

        public TreeNodeWeb RootNode { get; private set; }

        /// <summary>The context menu of each node, as the client was sent it.</summary>
        public Dictionary<string, MenuCommandCollection> Menus { get; private set; }

        internal void RemoveChildren(string p_sNodeId)
        {
            foreach (string l_sChild in Parents.Where(p => p.Value == p_sNodeId).Select(p => p.Key).ToList())
            {
                RemoveChildren(l_sChild);
                Parents.Remove(l_sChild);
                Menus.Remove(l_sChild);
            }
        }
    }

    public class GridColumn
    {
        public GridColumn(string p_sName, string p_sHeader)
        {
            Name = p_sName;
            Header = p_sHeader;
            CanUpdate = true;
        }

        public string Name { get; private set; }
        public string Header { get; private set; }
        public int Width { get; set; }
        public bool CanUpdate { get; set; }
    }

    /// <summary>A grid: its rows, columns and the rows the user selected or deleted.</summary>
    public class Grid : WebControl
    {
        internal readonly List<int> Selected = new List<int>();
        internal readonly ArrayList DeletedKeys = new ArrayList();

        public Grid()
        {
            Columns = new List<GridColumn>();
        }

        public string SortColumn { get; set; }
        public List<GridColumn> Columns { get; private set; }
        public int AddAccessID { get; set; }
        public int EditAccessID { get; set; }
        public int DeleteAccessID { get; set; }
        public DataTable Data { get; private set; }

        /// <summary>The key column named by the view, else the first column.</summary>
        public string KeyColumn
        {
            get { return Attributes["KeyColumn"] ?? (Data != null && Data.Columns.Count > 0 ? Data.Columns[0].ColumnName : NullDefault.StringDefault); }
        }

        /// <summary>The columns shown: those added, else those the view names, else all.</summary>
        public IList<string> ShownColumns
        {
            get
            {
                if (Columns.Count > 0) return Columns.Select(c => c.Name).ToList();
                if (Attributes["Columns"] != null) return Attributes["Columns"].Split(',');
                return Data.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            }
        }

        public Result AddData(DataTable p_dtData)
        {
            return AddData(p_dtData, false);
        }

        public Result AddData(DataTable p_dtData, bool p_bAppend)
        {
            if (p_bAppend && Data != null)
            {
                Data.Merge(p_dtData);
            }
            else
            {
                Data = p_dtData.Copy();
            }
            if (!string.IsNullOrEmpty(SortColumn))
            {
                Data = new DataView(Data) { Sort = SortColumn }.ToTable();
            }
            Selected.Clear();
            DeletedKeys.Clear();
            return Result.Success;
        }
    }

    /// <summary>What the client posts for a grid.</summary>
    public class GridState
    {
        private readonly Grid m_Grid;

        internal GridState(Grid p_Grid)
        {
            m_Grid = p_Grid;
            SelectedRows = p_Grid.Selected.Select(i => new GridRow(p_Grid.Data.Rows[i])).ToList();
            DeletedKeys = new ArrayList(p_Grid.DeletedKeys);
        }

        public List<GridRow> SelectedRows { get; private set; }
        public ArrayList DeletedKeys { get; private set; }

        public object SelectedKey
        {
            get { return SelectedRows.Count > 0 ? SelectedRows[0].Cells[m_Grid.KeyColumn].Value : null; }
        }

        public Result AddData(DataTable p_dtData)
        {
            return m_Grid.AddData(p_dtData);
        }

        public Result AddData(DataTable p_dtData, bool p_bAppend)
        {
            return m_Grid.AddData(p_dtData, p_bAppend);
        }

        public class GridRow
        {
            public GridRow(DataRow p_Row)
            {
                Cells = p_Row.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => new GridCell(p_Row[c]));
            }

            public Dictionary<string, GridCell> Cells { get; private set; }

            public override string ToString()
            {
                return string.Join(", ", Cells.Select(c => c.Key + "=" + Converter.CastToString(c.Value.Value)));
            }
        }

        public class GridCell
        {
            public GridCell(object p_objValue)
            {
                Value = p_objValue;
            }

            public object Value { get; private set; }
        }
    }

    public class MenuCommand
    {
        public MenuCommand(string p_sText, string p_sMethod)
        {
            Text = p_sText;
            Method = p_sMethod;
        }

        public string Text { get; private set; }
        public string Method { get; private set; }
    }

    public class MenuCommandCollection : List<MenuCommand> { }

    /// <summary>A command to the client; it keeps what it was given so the host can print it.</summary>
    public abstract class Command
    {
        internal virtual void Apply(Page p_Page) { }

        internal static T Find<T>(Page p_Page, string p_sName) where T : Control
        {
            return p_sName == null ? null : p_Page.FindContaining(p_sName) as T;
        }
    }

    public class CmdAddTreeNode : Command
    {
        public CmdAddTreeNode(string p_sTreeId, string p_sParentNodeId, TreeNodeWeb p_Node)
        {
            TreeId = p_sTreeId;
            ParentNodeId = p_sParentNodeId;
            Node = p_Node;
        }

        public string TreeId { get; private set; }
        public string ParentNodeId { get; private set; }
        public TreeNodeWeb Node { get; private set; }

        internal override void Apply(Page p_Page)
        {
            Tree l_tree = Find<Tree>(p_Page, TreeId);
            if (l_tree != null) l_tree.Parents[Node.Id] = ParentNodeId;
        }

        public override string ToString()
        {
            return string.Format("tree {0}: node {1} \"{2}\" under {3}{4}", TreeId, Node.Id, Node.Text, ParentNodeId,
                Node.MightHaveChildren ? " (has children)" : "");
        }
    }

    public class CmdAddTreeContextMenuCommands : Command
    {
        public CmdAddTreeContextMenuCommands(string p_sTreeId, string p_sNodeId, bool p_bReplace, MenuCommandCollection p_Commands)
        {
            TreeId = p_sTreeId;
            NodeId = p_sNodeId;
            Replace = p_bReplace;
            Commands = p_Commands;
        }

        public string TreeId { get; private set; }
        public string NodeId { get; private set; }
        public bool Replace { get; private set; }
        public MenuCommandCollection Commands { get; private set; }

        internal override void Apply(Page p_Page)
        {
            Tree l_tree = Find<Tree>(p_Page, TreeId);
            if (l_tree == null) return;
            if (Replace || !l_tree.Menus.ContainsKey(NodeId)) l_tree.Menus[NodeId] = new MenuCommandCollection();
            l_tree.Menus[NodeId].AddRange(Commands);
        }

        public override string ToString()
        {
            return string.Format("tree {0}: menu of {1}: {2}", TreeId, NodeId,
                string.Join("; ", Commands.Select((c, i) => (i + 1) + " " + c.Text + " -> " + c.Method)));
        }
    }

    public class CmdNoMoreTreeNodes : Command
    {
        public CmdNoMoreTreeNodes(string p_sTreeId, string p_sNodeId)
        {
            TreeId = p_sTreeId;
            NodeId = p_sNodeId;
        }

        public string TreeId { get; private set; }
        public string NodeId { get; private set; }

        public override string ToString()
        {
            return string.Format("tree {0}: no more nodes under {1}", TreeId, NodeId);
        }
    }

    public class CmdResetNode : Command
    {
        public CmdResetNode(string p_sTreeId, string p_sNodeId)
        {
            TreeId = p_sTreeId;
            NodeId = p_sNodeId;
        }

        public string TreeId { get; private set; }
        public string NodeId { get; private set; }

        internal override void Apply(Page p_Page)
        {
            Tree l_tree = Find<Tree>(p_Page, TreeId);
            if (l_tree != null) l_tree.RemoveChildren(NodeId);
        }

        public override string ToString()
        {
            return string.Format("tree {0}: reset {1}", TreeId, NodeId);
        }
    }

    public class CmdSetInternalButtonDisabled : Command
    {
        public CmdSetInternalButtonDisabled(string p_sButtonId, bool p_bDisabled)
        {
            ButtonId = p_sButtonId;
            Disabled = p_bDisabled;
        }

        public string ButtonId { get; private set; }
        public bool Disabled { get; private set; }

        internal override void Apply(Page p_Page)
        {
            WebControl l_button = Find<WebControl>(p_Page, ButtonId);
            if (l_button != null) l_button.Enabled = !Disabled;
        }

        public override string ToString()
        {
            return string.Format("button {0} {1}", ButtonId, Disabled ? "disabled" : "enabled");
        }
    }

    public class CmdSetFocus : Command
    {
        public CmdSetFocus(string p_sControlId)
        {
            ControlId = p_sControlId;
        }

        public string ControlId { get; private set; }

        public override string ToString()
        {
            return "focus " + ControlId;
        }
    }

    public class CmdSetControlAttribute : Command
    {
        public CmdSetControlAttribute(string p_sControlId, string p_sAttribute, object p_objValue)
        {
            ControlId = p_sControlId;
            Attribute = p_sAttribute;
            Value = p_objValue;
        }

        public string ControlId { get; private set; }
        public string Attribute { get; private set; }
        public object Value { get; private set; }

        internal override void Apply(Page p_Page)
        {
            WebControl l_control = Find<WebControl>(p_Page, ControlId);
            if (l_control == null) return;
            if (string.Equals(Attribute, "enabled", StringComparison.OrdinalIgnoreCase))
            {
                l_control.Enabled = Convert.ToBoolean(Value);
            }
            else
            {
                l_control.Attributes[Attribute] = Converter.CastToString(Value);
            }
        }

        public override string ToString()
        {
            return string.Format("set {0} of {1} to {2}", Attribute, ControlId, Value);
        }
    }

    public class CmdSetControlValue : Command
    {
        public CmdSetControlValue(string p_sControlId, object p_objValue)
        {
            ControlId = p_sControlId;
            Value = p_objValue;
        }

        public string ControlId { get; private set; }
        public object Value { get; private set; }

        internal override void Apply(Page p_Page)
        {
            Control l_control = Find<Control>(p_Page, ControlId);
            if (l_control != null) Page.SetValue(l_control, Value);
        }

        public override string ToString()
        {
            return string.Format("set value of {0} to \"{1}\"", ControlId, Value);
        }
    }

    public class CmdSetValidationMsg : Command
    {
        public CmdSetValidationMsg(string p_sControlId, string p_sMessage)
        {
            ControlId = p_sControlId;
            Message = p_sMessage;
        }

        public string ControlId { get; private set; }
        public string Message { get; private set; }

        public override string ToString()
        {
            return string.Format("validation message at {0}: {1}", ControlId, Message);
        }
    }

    /// <summary>A message box; a Yes/No box waits for the user's answer, which goes to its delegate.</summary>
    public class CmdShowMessageBox : Command
    {
        public enum MessageBoxType { Information, Exclamation, YesNo }

        public enum MessageBoxButton { Yes, No }

        public CmdShowMessageBox(string p_sTitle, string p_sText, MessageBoxType p_Type, EventDelegate p_Delegate, MessageBoxButton p_DefaultButton)
        {
            Title = p_sTitle;
            Text = p_sText;
            Type = p_Type;
            Delegate = p_Delegate;
            DefaultButton = p_DefaultButton;
        }

        public string Title { get; private set; }
        public string Text { get; private set; }
        public MessageBoxType Type { get; private set; }
        public EventDelegate Delegate { get; private set; }
        public MessageBoxButton DefaultButton { get; private set; }

        internal override void Apply(Page p_Page)
        {
            if (Delegate != null) p_Page.m_Host.MessageBox = this;
        }

        public override string ToString()
        {
            return string.Format("message box ({0}) \"{1}\": {2}", Type, Title, Text);
        }
    }
}
