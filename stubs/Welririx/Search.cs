// Stand-in for the Welririx application framework's search (lookup) applet: opens its page as a modal
// window, runs the first search when it loads and again when the user presses search, queries the table
// that the common ids name with a parameterised where clause, shows the rows in the page's grid and hands
// the selected row back.
namespace Welririx.Search
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Npgsql;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    public class SearchApplet : ChildVisualApplet
    {
        private bool m_bSearchOnLoad;

        public Result InitView(bool p_bModal, bool p_bSearchOnLoad, string p_sUrl)
        {
            m_bSearchOnLoad = p_bSearchOnLoad;
            return OpenModalWindow(p_sUrl, 600, 400, Moniker.GetCompName(GetType().FullName));
        }

        protected override Result InitialLoad()
        {
            Result l_result = base.InitialLoad();
            if (l_result.IsSuccess && m_bSearchOnLoad)
            {
                l_result += PerformSearch(new DBOperativeCollection(), false);
            }
            return l_result;
        }

        /// <summary>Shows in the page's grid the rows of the table the where items name that meet them all.</summary>
        protected virtual Result PerformSearch(DBOperativeCollection p_dbWhere, bool p_bSubstitute)
        {
            Grid l_grid = ResultGrid();
            if (p_dbWhere.Count == 0 || l_grid == null)
            {
                return new Result(this, 1, ResultSeverity.Error, "Nothing to search on, or no result grid.");
            }
            NpgsqlCommandBuilder l_quote = new NpgsqlCommandBuilder();
            DataTable l_dtRows = new DataTable();
            using (NpgsqlConnection l_connection = DataAccess.Open())
            using (NpgsqlCommand l_command = new NpgsqlCommand(NullDefault.StringDefault, l_connection))
            {
                List<string> l_where = new List<string>();
                foreach (IDOperativeByCommonID l_item in p_dbWhere)
                {
                    string[] l_commonId = l_item.CommonId.Split('.');
                    l_where.Add(l_quote.QuoteIdentifier(l_commonId[0]) + "." + l_quote.QuoteIdentifier(l_commonId[1]) + " = @p" + l_where.Count);
                    l_command.Parameters.AddWithValue("p" + (l_where.Count - 1), l_item.Value);
                }
                l_command.CommandText = "SELECT * FROM " + l_quote.QuoteIdentifier(p_dbWhere[0].CommonId.Split('.')[0]) +
                    " WHERE " + string.Join(" AND ", l_where);
                new NpgsqlDataAdapter(l_command).Fill(l_dtRows);
            }
            return l_grid.AddData(l_dtRows);
        }

        /// <summary>The search button: searches on the search fields the user filled, each on the common id its view names.</summary>
        public Result Search()
        {
            DBOperativeCollection l_dbWhere = new DBOperativeCollection();
            foreach (EditBox l_field in Page.AllControls().OfType<EditBox>().Where(c => c.Attributes["CommonId"] != null))
            {
                if (l_field.Text.Trim().Length > 0)
                {
                    l_dbWhere.Add(new IDOperativeByCommonID(NullDefault.StringDefault, l_field.Attributes["CommonId"], ComparisonOperator.EqualsTo, l_field.Text));
                }
            }
            return PerformSearch(l_dbWhere, false);
        }

        /// <summary>Closes the window, handing the selected row to the caller.</summary>
        public Result SelectRecord()
        {
            GridState l_state = ResultGrid() == null ? null : GetControlValue(ResultGrid().ID) as GridState;
            if (l_state == null || l_state.SelectedRows.Count == 0)
            {
                return Result.Success;
            }
            return CloseModalView(l_state.SelectedRows[0]);
        }

        private Grid ResultGrid()
        {
            return Page.AllControls().OfType<Grid>().FirstOrDefault();
        }
    }
}
