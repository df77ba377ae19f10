// The start: does the browser's part for the winter average applets. It signs a user in, reads the
// user's actions one a line (standard input, or the file named as argument), hands each to the Welririx
// framework stand-in's host, and after each prints what the screen would show.
namespace Welririx.Billing.Example
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Web.UI;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Server;
    using Page = Welririx.UI.Web.Controls.Page;
    using WebControl = System.Web.UI.WebControls.WebControl;

    internal static class Program
    {
        private static int Main(string[] p_Args)
        {
            // Reads AccessIds from the app settings, split on spaces or commas with empty pieces
            // dropped, so "3, 7" gives [3, 7]. A missing key gives an empty array. A non-number
            // throws FormatException here, outside the loop's catch, and ends the program.
            int[] l_AccessIds = (ConfigurationManager.AppSettings["AccessIds"] ?? "")
                .Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            Host l_host = new Host(l_AccessIds);
            // With an argument the named file is read; otherwise actions come from standard input.
            TextReader l_input = p_Args.Length > 0 ? new StreamReader(p_Args[0]) : Console.In;
            string l_sLine;

            while ((l_sLine = l_input.ReadLine()) != null)
            {
                string[] l_words = l_sLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines and lines whose first word starts with # are skipped with no echo
                // and no printout.
                if (l_words.Length == 0 || l_words[0].StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + l_sLine.Trim());
                try
                {
                    string[] l_rest = l_words.Skip(2).ToArray();
                    switch (l_words[0])
                    {
                        case "open": l_host.Open(l_words[1], l_rest); break;
                        case "node": l_host.Node(l_words[1], l_words[2]); break;
                        case "menu": l_host.Menu(l_words[1], int.Parse(l_words[2])); break;
                        case "set": l_host.Set(l_words[1], string.Join(" ", l_rest)); break;
                        // The row list is comma-separated: "rows Grid1 1,3" gives [1, 3]. "1,,3"
                        // throws FormatException.
                        case "rows": l_host.Rows(l_words[1], l_words[2].Split(',').Select(int.Parse).ToArray()); break;
                        case "delrow": l_host.DeleteRow(l_words[1], int.Parse(l_words[2])); break;
                        case "click": l_host.Click(l_words[1]); break;
                        case "call": l_host.Call(l_words[1], l_rest); break;
                        case "answer": l_host.Answer(l_words[1]); break;
                        // continue skips Print, so an unknown action shows only this line.
                        default: Console.WriteLine("  unknown action " + l_words[0]); continue;
                    }
                }
                catch (Exception l_exception) when (l_exception is IndexOutOfRangeException || l_exception is FormatException)
                {
                    // Catches only these two types, thrown by the parsing here or from inside
                    // Host. Print is skipped, and any other exception ends the program.
                    Console.WriteLine("  the action lacks an argument or has a wrong one");
                    continue;
                }
                Print(l_host);
            }
            // Returns 0 once the input ends.
            return 0;
        }

        /// <summary>Prints the commands, message boxes and errors of the last action, then the active window.</summary>
        private static void Print(Host p_Host)
        {
            foreach (Command l_command in p_Host.Commands)
            {
                Console.WriteLine("  " + l_command);
            }
            foreach (string l_sError in p_Host.Errors)
            {
                Console.WriteLine("  error: " + l_sError);
            }
            // A null or empty Returned prints nothing.
            if (p_Host.Returned != null && p_Host.Returned.Length > 0)
            {
                Console.WriteLine("  handed back: " + string.Join("; ", p_Host.Returned));
            }
            Window l_window = p_Host.ActiveWindow;
            if (l_window == null)
            {
                Console.WriteLine("  no window is open");
                return;
            }
            Console.WriteLine("  window \"{0}\": {1}{2}", l_window.Title, l_window.Url, p_Host.MessageBox == null ? "" : " (waiting for the message box)");
            // Only text boxes, check boxes, containers, disabled buttons and grids with data are
            // printed; every other control is passed over.
            foreach (Control l_control in l_window.Page.AllControls())
            {
                WebControl l_web = l_control as WebControl;
                string l_sDisabled = l_web != null && !l_web.Enabled ? " (disabled)" : "";
                if (l_control is UserControlContainer)
                {
                    Console.WriteLine("    {0}: {1}", l_control.ID, l_web.Attributes["View"]);
                }
                else if (l_control is System.Web.UI.WebControls.TextBox || l_control is System.Web.UI.WebControls.CheckBox)
                {
                    Console.WriteLine("    {0} = \"{1}\"{2}", l_control.ID, Page.ValueOf(l_control), l_sDisabled);
                }
                else if (l_control is Button && l_sDisabled.Length > 0)
                {
                    Console.WriteLine("    {0}{1}", l_control.ID, l_sDisabled);
                }
                else if (l_control is Grid && ((Grid)l_control).Data != null)
                {
                    Grid l_grid = (Grid)l_control;
                    Console.WriteLine("    grid {0} ({1}):", l_grid.ID, string.Join(" | ", l_grid.ShownColumns));
                    for (int i = 0; i < l_grid.Data.Rows.Count; i++)
                    {
                        // Rows are numbered from 1 and show only the ShownColumns cells. Join runs
                        // Select at once, so i still holds this row's index.
                        Console.WriteLine("      {0}. {1}", i + 1, string.Join(" | ", l_grid.ShownColumns.Select(c => l_grid.Data.Rows[i][c])));
                    }
                }
            }
        }
    }
}
