// Stand-in for the Welririx application framework's applet base: a server-side screen controller with
// its components, state values, view and child windows. The host (Server.cs) drives it.
namespace Welririx.UI.Web.Events
{
    using Welririx.Core;

    public delegate Result EventDelegate(params object[] p_Parameters);
}

namespace Welririx.UI.Web
{
    using System.Collections.Generic;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Server;
    using Control = System.Web.UI.Control;

    public class ChildVisualApplet
    {
        private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();
        private EventDelegate m_CallerDelegate;
        internal Host m_Host;

        public ChildVisualApplet()
        {
            CompList = new CompList();
        }

        public CompList CompList { get; private set; }

        public User CurrentUser
        {
            get { return m_Host.CurrentUser; }
        }

        /// <summary>The page of this applet's window.</summary>
        public Page Page { get; internal set; }

        protected virtual string PageUrl
        {
            get { return NullDefault.StringDefault; }
        }

        /// <summary>The views folder.</summary>
        protected string PagePath
        {
            get { return "views"; }
        }

        #region Life cycle

        /// <summary>Creates the applet's components; runs before InitView.</summary>
        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        public virtual Result InitView()
        {
            return SetViewPage(PageUrl);
        }

        /// <summary>Fills the view once it is loaded.</summary>
        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        protected virtual void CleanUpStateSettings()
        {
            m_State.Clear();
        }

        public virtual Result DefaultSaveRule()
        {
            return Result.Success;
        }

        public virtual Result DefaultCloseRule()
        {
            return CloseView();
        }

        public virtual Result DefaultSelectRule()
        {
            return Result.Success;
        }

        /// <summary>SetDefaultValues, then the InitView that takes these arguments.</summary>
        internal Result Start(Host p_Host, EventDelegate p_CallerDelegate, object[] p_Args)
        {
            m_Host = p_Host;
            m_CallerDelegate = p_CallerDelegate;
            Result l_result = SetDefaultValues();
            if (l_result.IsSuccess)
            {
                l_result += Host.Invoke(this, "InitView", p_Args);
            }
            return l_result;
        }

        #endregion

        #region Components and state

        protected object NewComponent(string p_sMoniker, object p_objUser)
        {
            return ComponentFactory.NewComponent(p_sMoniker, p_objUser);
        }

        protected void SaveStateValue(string p_sName, object p_objValue)
        {
            m_State[p_sName] = p_objValue;
        }

        protected object GetStateValue(string p_sName)
        {
            object l_objValue;
            m_State.TryGetValue(p_sName, out l_objValue);
            return l_objValue;
        }

        protected void ClearStateValue(string p_sName)
        {
            m_State.Remove(p_sName);
        }

        #endregion

        #region Windows and views

        protected Result SetViewPage(string p_sUrl)
        {
            return OpenModalWindow(p_sUrl, 0, 0, NullDefault.StringDefault);
        }

        /// <summary>Opens this applet's window on top with its view loaded, then runs InitialLoad.</summary>
        protected Result OpenModalWindow(string p_sUrl, int p_iWidth, int p_iHeight, string p_sTitle)
        {
            Result l_result = m_Host.OpenWindow(this, p_sUrl, p_sTitle);
            if (l_result.IsSuccess)
            {
                l_result += InitialLoad();
            }
            return l_result;
        }

        protected Result SetViewTabTitle(string p_sTitle)
        {
            m_Host.WindowOf(this).Title = p_sTitle;
            return Result.Success;
        }

        /// <summary>Loads the user control at the url into the container.</summary>
        protected Result SwapView(string p_sContainerId, string p_sUrl)
        {
            UserControlContainer l_container = FindControl(p_sContainerId) as UserControlContainer;
            if (l_container == null)
            {
                return new Result(this, 1, ResultSeverity.Error, "No container " + p_sContainerId + " in the view.");
            }
            return m_Host.LoadInto(l_container, p_sUrl);
        }

        protected Result CallChildApplet(string p_sMoniker, EventDelegate p_Delegate, params object[] p_Args)
        {
            ChildVisualApplet l_child = NewComponent(p_sMoniker, CurrentUser) as ChildVisualApplet;
            if (l_child == null)
            {
                return new Result(this, 1, ResultSeverity.Error, "No applet " + p_sMoniker + ".");
            }
            return l_child.Start(m_Host, p_Delegate, p_Args);
        }

        protected Result CloseModalView(params object[] p_Parameters)
        {
            return Close(p_Parameters);
        }

        protected Result CloseModalView(bool p_bRefresh, params object[] p_Parameters)
        {
            return Close(p_Parameters);
        }

        protected Result CloseView()
        {
            return Close(new object[0]);
        }

        protected Result CloseView(bool p_bRefresh, params object[] p_Parameters)
        {
            return Close(p_Parameters);
        }

        /// <summary>Closes this applet's window and hands the parameters to the caller's delegate.</summary>
        private Result Close(object[] p_Parameters)
        {
            m_Host.CloseWindow(this);
            CleanUpStateSettings();
            if (m_CallerDelegate != null)
            {
                return m_CallerDelegate(p_Parameters);
            }
            m_Host.Returned = p_Parameters;
            return Result.Success;
        }

        #endregion

        #region Message boxes

        protected Result OpenMessageBox(string p_sText, CmdShowMessageBox.MessageBoxType p_Type)
        {
            return Page.AddCommand(new CmdShowMessageBox(NullDefault.StringDefault, p_sText, p_Type, null, CmdShowMessageBox.MessageBoxButton.Yes));
        }

        protected Result OpenMessageBox(string p_sTitle, string p_sText, Page p_Page)
        {
            return p_Page.AddCommand(new CmdShowMessageBox(p_sTitle, p_sText, CmdShowMessageBox.MessageBoxType.Information, null, CmdShowMessageBox.MessageBoxButton.Yes));
        }

        protected Result OpenMessageBox(string p_sText, CmdShowMessageBox.MessageBoxType p_Type, string p_sTitle, string p_sHelpTopic,
            EventDelegate p_Delegate, CmdShowMessageBox.MessageBoxButton p_DefaultButton)
        {
            return Page.AddCommand(new CmdShowMessageBox(p_sTitle, p_sText, p_Type, p_Delegate, p_DefaultButton));
        }

        #endregion

        #region Controls

        protected Control FindControl(string p_sId)
        {
            return Page == null ? null : Page.Find(p_sId);
        }

        protected object GetControlValue(string p_sId)
        {
            Control l_control = FindControl(p_sId);
            return l_control == null ? null : Page.ValueOf(l_control);
        }

        protected object GetControlValueContaining(string p_sName)
        {
            Control l_control = Page == null ? null : Page.FindContaining(p_sName);
            return l_control == null ? null : Page.ValueOf(l_control);
        }

        protected Result SetControlValue(string p_sId, object p_objValue)
        {
            return SetControlValueContaining(p_sId, p_objValue);
        }

        /// <summary>Sends the control's new value to the client.</summary>
        protected Result SetControlValueContaining(string p_sName, object p_objValue)
        {
            return Page.AddCommand(new CmdSetControlValue(GetDecoratedName(p_sName), p_objValue));
        }

        /// <summary>The name of the control as the client knows it: prefixed with its container.</summary>
        protected string GetDecoratedName(string p_sName)
        {
            Control l_control = Page == null ? null : Page.FindContaining(p_sName);
            return l_control == null ? p_sName : Page.DecoratedName(l_control);
        }

        #endregion
    }
}

namespace Welririx.UI.Web.Utils
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Xml;
    using Welririx.Core.Business;

    /// <summary>
    /// Loads a view (.aspx/.ascx) from the views folder: creates the code-behind class that Inherits
    /// names, the runat="server" elements as stand-in controls nested as written, and sets the code-behind's
    /// fields to the controls of their ids. Other attributes are kept on the control (Component, Property, On...).
    /// </summary>
    internal static class ViewLoader
    {
        public static Control Load(string p_sUrl)
        {
            string l_sText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p_sUrl));
            Match l_inherits = Regex.Match(l_sText, "<%@[^%]*Inherits=\"([^\"]+)\"");
            Type l_type = l_inherits.Success ? ComponentFactory.FindType(l_inherits.Groups[1].Value) : null;
            if (l_type == null)
            {
                throw new InvalidOperationException("The code-behind class of " + p_sUrl + " was not found.");
            }
            // The code-behind class itself becomes the root of the view, whereas ASP.NET compiles
            // the markup into a class derived from the Inherits type and creates that class
            // instead.
            Control l_root = (Control)Activator.CreateInstance(l_type);
            XmlDocument l_document = new XmlDocument();
            // Every <% %> block is dropped, directives and code alike, so none of it runs as it
            // would under ASP.NET. The rest is wrapped in one root element and parsed as XML, so a
            // view must be well-formed XML. Markup that ASP.NET's parser accepts, such as an
            // unclosed <br> or an &nbsp; entity, makes XmlDocument throw here.
            string l_sMarkup = "<view>" + Regex.Replace(l_sText, "<%.*?%>", "", RegexOptions.Singleline) + "</view>";
            l_document.Load(new XmlTextReader(new StringReader(l_sMarkup)) { Namespaces = false });
            Build(l_document.DocumentElement, l_root, l_root);
            return l_root;
        }

        private static void Build(XmlElement p_Element, Control p_Parent, Control p_Root)
        {
            foreach (XmlElement l_element in p_Element.ChildNodes.OfType<XmlElement>())
            {
                Control l_parent = p_Parent;
                // An element without runat="server" creates nothing, and its children go to the
                // same parent, whereas ASP.NET keeps such markup as literal controls. Every runat
                // element needs a class of its local name here, even a plain HTML tag that ASP.NET
                // would turn into an HTML control.
                if (l_element.GetAttribute("runat") == "server")
                {
                    // The tag prefix is cut off rather than resolved through Register directives
                    // as in ASP.NET, so two prefixes with the same local name give the same class.
                    string l_sName = "Welririx.UI.Web.Controls." + l_element.Name.Substring(l_element.Name.IndexOf(':') + 1);
                    Type l_type = typeof(ViewLoader).Assembly.GetType(l_sName);
                    if (l_type == null)
                    {
                        throw new InvalidOperationException("Unknown control " + l_element.Name + ".");
                    }
                    WebControl l_control = (WebControl)Activator.CreateInstance(l_type);
                    l_control.ID = l_element.GetAttribute("id");
                    // Only Enabled is set as a property. Every other attribute stays a string in
                    // Attributes, where ASP.NET would set the property of that name, so Text="x"
                    // on an EditBox leaves its Text empty here.
                    foreach (XmlAttribute l_attribute in l_element.Attributes)
                    {
                        if (l_attribute.Name == "Enabled")
                        {
                            l_control.Enabled = bool.Parse(l_attribute.Value);
                        }
                        else if (l_attribute.Name != "id" && l_attribute.Name != "runat")
                        {
                            l_control.Attributes[l_attribute.Name] = l_attribute.Value;
                        }
                    }
                    p_Parent.Controls.Add(l_control);
                    FieldInfo l_field = p_Root.GetType().GetField(l_control.ID, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    if (l_field != null && l_field.FieldType.IsInstanceOfType(l_control))
                    {
                        l_field.SetValue(p_Root, l_control);
                    }
                    l_parent = l_control;
                }
                Build(l_element, l_parent, p_Root);
            }
        }
    }
}
