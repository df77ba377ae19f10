// Stand-in for the Welririx web client and server: signs a user in, opens a top-level applet, keeps the
// stack of open windows, takes the user's posted values and client state, raises a named event on the
// active window's applet, answers the open message box, and reports commands, message boxes and errors.
namespace Welririx.UI.Web.Server
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Utils;
    using Page = Welririx.UI.Web.Controls.Page;

    /// <summary>An open window: the applet and its loaded page.</summary>
    public class Window
    {
        public ChildVisualApplet Applet { get; internal set; }
        public Page Page { get; internal set; }
        public string Url { get; internal set; }
        public string Title { get; set; }
    }

    public class Host
    {
        private readonly List<Window> m_Windows = new List<Window>();
        private readonly List<KeyValuePair<Page, Command>> m_Queue = new List<KeyValuePair<Page, Command>>();

        /// <summary>Signs a user in with these access ids.</summary>
        public Host(params int[] p_AccessIds)
        {
            CurrentUser = new User(p_AccessIds);
            Commands = new List<Command>();
            Errors = new List<string>();
        }

        public User CurrentUser { get; private set; }

        /// <summary>The commands the applets added during the last action.</summary>
        public List<Command> Commands { get; private set; }

        /// <summary>The error messages of the last action.</summary>
        public List<string> Errors { get; private set; }

        /// <summary>The Yes/No box waiting for an answer.</summary>
        public CmdShowMessageBox MessageBox { get; internal set; }

        /// <summary>What a window opened by no applet handed back when it closed.</summary>
        public object[] Returned { get; internal set; }

        public IList<Window> Windows
        {
            get { return m_Windows.AsReadOnly(); }
        }

        public Window ActiveWindow
        {
            get { return m_Windows.LastOrDefault(); }
        }

        #region User actions

        public void Open(string p_sMoniker, params string[] p_Args)
        {
            Run(() =>
            {
                ChildVisualApplet l_applet = ComponentFactory.NewComponent(p_sMoniker, CurrentUser) as ChildVisualApplet;
                return l_applet == null ? new Result(this, 1, ResultSeverity.Error, "No applet " + p_sMoniker + ".")
                    : l_applet.Start(this, null, p_Args);
            });
        }

        /// <summary>The tree node the user acts on.</summary>
        public void Node(string p_sTreeId, string p_sNodeId)
        {
            Begin();
            Tree l_tree = FindActive<Tree>(p_sTreeId);
            if (l_tree != null) l_tree.State.ActionNodeId = p_sNodeId;
        }

        /// <summary>Picks the n-th (1-based) context-menu command the applet added to the node.</summary>
        public void Menu(string p_sNodeId, int p_iIndex)
        {
            Begin();
            Tree l_tree = ActiveWindow == null ? null : ActiveWindow.Page.AllControls().OfType<Tree>().FirstOrDefault(t => t.Menus.ContainsKey(p_sNodeId));
            if (l_tree == null || p_iIndex < 1 || p_iIndex > l_tree.Menus[p_sNodeId].Count)
            {
                Errors.Add("Node " + p_sNodeId + " has no menu command " + p_iIndex + ".");
                return;
            }
            l_tree.State.ActionNodeId = p_sNodeId;
            Raise(l_tree.Menus[p_sNodeId][p_iIndex - 1].Method, new object[0]);
        }

        /// <summary>Types into an edit box, or checks a check box ("true"/"false").</summary>
        public void Set(string p_sControlId, string p_sValue)
        {
            Begin();
            WebControl l_control = FindActive<WebControl>(p_sControlId);
            if (l_control == null) return;
            if (!l_control.Enabled)
            {
                Errors.Add(p_sControlId + " is disabled.");
                return;
            }
            Page.SetValue(l_control, p_sValue);
        }

        /// <summary>Selects grid rows (1-based).</summary>
        public void Rows(string p_sGridId, params int[] p_Rows)
        {
            Begin();
            Grid l_grid = FindActive<Grid>(p_sGridId);
            if (l_grid == null) return;
            if (l_grid.Data == null || p_Rows.Any(r => r < 1 || r > l_grid.Data.Rows.Count))
            {
                Errors.Add(p_sGridId + " has no such row.");
                return;
            }
            l_grid.Selected.Clear();
            l_grid.Selected.AddRange(p_Rows.Select(r => r - 1));
        }

        /// <summary>Deletes a grid row (1-based) on the client: its key goes to DeletedKeys.</summary>
        public void DeleteRow(string p_sGridId, int p_iRow)
        {
            Begin();
            Grid l_grid = FindActive<Grid>(p_sGridId);
            if (l_grid == null) return;
            if (l_grid.Data == null || p_iRow < 1 || p_iRow > l_grid.Data.Rows.Count)
            {
                Errors.Add(p_sGridId + " has no row " + p_iRow + ".");
                return;
            }
            l_grid.DeletedKeys.Add(l_grid.Data.Rows[p_iRow - 1][l_grid.KeyColumn]);
            l_grid.Data.Rows.RemoveAt(p_iRow - 1);
            l_grid.Selected.Clear();
        }

        /// <summary>Presses a control: raises the event its view names.</summary>
        public void Click(string p_sControlId)
        {
            Begin();
            WebControl l_control = FindActive<WebControl>(p_sControlId);
            if (l_control == null) return;
            if (!l_control.Enabled || l_control.Attributes["OnClick"] == null)
            {
                Errors.Add(p_sControlId + (l_control.Enabled ? " raises no event." : " is disabled."));
                return;
            }
            Raise(l_control.Attributes["OnClick"], new object[0]);
        }

        /// <summary>Raises a named event on the active window's applet.</summary>
        public void Call(string p_sMethod, params string[] p_Args)
        {
            Begin();
            if (ActiveWindow == null)
            {
                Errors.Add("No window is open.");
                return;
            }
            Raise(p_sMethod, p_Args);
        }

        /// <summary>Answers the open Yes/No box.</summary>
        public void Answer(string p_sAnswer)
        {
            Begin();
            CmdShowMessageBox l_box = MessageBox;
            if (l_box == null)
            {
                Errors.Add("No message box is open.");
                return;
            }
            MessageBox = null;
            Run(() => l_box.Delegate(p_sAnswer));
        }

        #endregion

        #region Windows (for the applets)

        internal Result OpenWindow(ChildVisualApplet p_Applet, string p_sUrl, string p_sTitle)
        {
            Control l_root = ViewLoader.Load(p_sUrl);
            Page l_page = l_root as Page ?? new Page();
            if (l_page != l_root) l_page.Controls.Add(l_root);
            l_page.m_Host = this;
            CloseWindow(p_Applet);
            m_Windows.Add(new Window { Applet = p_Applet, Page = l_page, Url = p_sUrl, Title = p_sTitle });
            p_Applet.Page = l_page;
            return Result.Success;
        }

        internal Result LoadInto(UserControlContainer p_Container, string p_sUrl)
        {
            Control l_view = ViewLoader.Load(p_sUrl);
            p_Container.Controls.Clear();
            p_Container.Controls.Add(l_view);
            p_Container.Attributes["View"] = p_sUrl;
            return Result.Success;
        }

        internal void CloseWindow(ChildVisualApplet p_Applet)
        {
            m_Windows.RemoveAll(w => w.Applet == p_Applet);
        }

        internal Window WindowOf(ChildVisualApplet p_Applet)
        {
            return m_Windows.FirstOrDefault(w => w.Applet == p_Applet);
        }

        internal void Queue(Page p_Page, Command p_Command)
        {
            m_Queue.Add(new KeyValuePair<Page, Command>(p_Page, p_Command));
        }

        /// <summary>
        /// Calls the public method of that name whose parameters take the arguments (strings are converted;
        /// the last string parameter takes the rest of the arguments).
        /// </summary>
        internal static Result Invoke(object p_objTarget, string p_sMethod, object[] p_Args)
        {
            p_Args = p_Args ?? new object[0];
            foreach (MethodInfo l_method in p_objTarget.GetType().GetMethods().Where(m => m.Name == p_sMethod)
                .OrderBy(m => m.GetParameters().Length == p_Args.Length ? 0 : 1))
            {
                ParameterInfo[] l_params = l_method.GetParameters();
                object[] l_args = p_Args;
                if (l_params.Length == 1 && l_params[0].ParameterType == typeof(object[]))
                {
                    l_args = new object[] { p_Args };
                }
                else if (l_params.Length > 0 && l_params.Length < p_Args.Length && l_params.Last().ParameterType == typeof(string))
                {
                    l_args = p_Args.Take(l_params.Length - 1).Concat(new object[] { string.Join(" ", p_Args.Skip(l_params.Length - 1)) }).ToArray();
                }
                if (l_args.Length != l_params.Length) continue;
                object[] l_converted = new object[l_args.Length];
                bool l_bFits = true;
                for (int i = 0; i < l_args.Length && l_bFits; i++)
                {
                    Type l_type = l_params[i].ParameterType;
                    if (l_args[i] == null || l_type.IsInstanceOfType(l_args[i]))
                    {
                        l_converted[i] = l_args[i];
                    }
                    else
                    {
                        try
                        {
                            l_converted[i] = Convert.ChangeType(l_args[i], l_type, CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            l_bFits = false;
                        }
                    }
                }
                if (l_bFits)
                {
                    return (Result)l_method.Invoke(p_objTarget, l_converted) ?? Result.Success;
                }
            }
            return new Result(p_objTarget, 1, ResultSeverity.Error, "No method " + p_sMethod + " takes " + p_Args.Length + " argument(s).");
        }

        #endregion

        #region Requests

        private void Begin()
        {
            Commands.Clear();
            Errors.Clear();
            Returned = null;
        }

        private T FindActive<T>(string p_sId) where T : Control
        {
            T l_control = ActiveWindow == null ? null : ActiveWindow.Page.FindContaining(p_sId) as T;
            if (l_control == null)
            {
                Errors.Add("No " + typeof(T).Name + " " + p_sId + " in the active window.");
            }
            return l_control;
        }

        private void Raise(string p_sMethod, object[] p_Args)
        {
            Run(() => Invoke(ActiveWindow.Applet, p_sMethod, p_Args));
        }

        /// <summary>
        /// One request: posts the active window's bound values to its components, runs the event, shows the
        /// components' values in every open window, then applies and reports the commands and the errors.
        /// </summary>
        private void Run(Func<Result> p_Event)
        {
            Begin();
            if (ActiveWindow != null)
            {
                foreach (WebControl l_control in Bound(ActiveWindow.Page).Where(c => c.Enabled))
                {
                    Bind(ActiveWindow.Applet, l_control, true);
                }
            }
            Result l_result;
            try
            {
                l_result = p_Event();
            }
            catch (Exception l_exception)
            {
                Exception l_inner = l_exception is TargetInvocationException && l_exception.InnerException != null ? l_exception.InnerException : l_exception;
                l_result = new Result(this, 2, ResultSeverity.Error, l_inner.GetType().Name + ": " + l_inner.Message);
            }
            foreach (Window l_window in m_Windows)
            {
                foreach (WebControl l_control in Bound(l_window.Page))
                {
                    Bind(l_window.Applet, l_control, false);
                }
            }
            foreach (KeyValuePair<Page, Command> l_queued in m_Queue)
            {
                l_queued.Value.Apply(l_queued.Key);
                Commands.Add(l_queued.Value);
            }
            m_Queue.Clear();
            Errors.AddRange(l_result.Messages);
        }

        private static IEnumerable<WebControl> Bound(Page p_Page)
        {
            return p_Page.AllControls().OfType<WebControl>().Where(c => c.Attributes["Component"] != null).ToList();
        }

        /// <summary>Sets the component's property (a path such as FormulaKey.HandlerDisplayName) from the control, or the control from it.</summary>
        private void Bind(ChildVisualApplet p_Applet, WebControl p_Control, bool p_bPost)
        {
            object l_target = p_Applet.CompList.GetByID(p_Control.Attributes["Component"]);
            string[] l_path = p_Control.Attributes["Property"].Split('.');
            for (int i = 0; i < l_path.Length - 1 && l_target != null; i++)
            {
                l_target = l_target.GetType().GetProperty(l_path[i]).GetValue(l_target, null);
            }
            if (l_target == null) return;
            PropertyInfo l_property = l_target.GetType().GetProperty(l_path.Last());
            if (!p_bPost)
            {
                Page.SetValue(p_Control, l_property.GetValue(l_target, null));
                return;
            }
            object l_value = Page.ValueOf(p_Control);
            try
            {
                bool l_bEmpty = l_value is string && ((string)l_value).Trim().Length == 0 && l_property.PropertyType != typeof(string);
                l_property.SetValue(l_target, l_bEmpty ? Activator.CreateInstance(l_property.PropertyType)
                    : Convert.ChangeType(l_value, l_property.PropertyType, CultureInfo.InvariantCulture), null);
            }
            catch (FormatException)
            {
                Errors.Add(p_Control.ID + ": \"" + l_value + "\" is not a " + l_property.PropertyType.Name + ".");
            }
        }

        #endregion
    }
}
