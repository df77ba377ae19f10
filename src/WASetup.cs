/*
 * Reads and writes one node of the setup tree as a row of the PostgreSQL table WASetup through
 * Npgsql. The properties hold the row's values, and the twelve month flags share one array. Add
 * and Update build their SQL from m_COLUMNS and bind values from Parameters(), whose names match
 * those columns. Each database method runs one statement through Execute, which opens a connection
 * for that call and turns any exception into a FAILEDDatabase result. The formula is a separate
 * component: only its key is stored, and LoadByKey loads the rest of it after the row.
 */
namespace Welririx.Billing
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Npgsql;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Paging;
    using Welririx.Core.ServerApplication;

    /// <summary>
    /// A winter average setup node, one row of table WASetup (moniker Welririx.Billing.WASetup).
    /// </summary>
    public class WASetup : IWASetup
    {
        #region Constants

        /// <summary>
        /// Moniker the constructor passes to ComponentFactory to create the formula component that
        /// FormulaKey holds.
        /// </summary>
        private const string m_EVENTHANDLERMoniker = "Welririx.Core.EventHandler";

        /// <summary>The month names as the WASetup columns Use&lt;Month&gt;AsWinterMonth spell them.</summary>
        private static readonly string[] m_MONTHS = { "Jan", "Feb", "March", "April", "May", "Jun", "July", "Aug", "Sep", "Oct", "Nov", "Dec" };

        /// <summary>The stored columns other than the key and the sort order.</summary>
        private static readonly string[] m_COLUMNS = new[] { "BranchKey", "NodeName", "NodeSource", "FormulaKey", "UseInterimAverage",
            "InterimAverage", "UseClassAverage", "CopyFromPreviousAccount" }.Concat(m_MONTHS.Select(m => "Use" + m + "AsWinterMonth")).ToArray();

        #endregion

        #region ResultCodes

        /// <summary>
        /// INVALIDNodeSource comes only from LoadNodeDetailList. FAILEDDatabase comes from Execute,
        /// whatever the exception.
        /// </summary>
        public struct ResultCodes
        {
            public const long FAILEDDatabase = 0x1;
            public const long INVALIDNodeSource = 0x2;
        }

        #endregion

        /// <summary>
        /// Index 0 is January and 11 is December, in the same order as m_MONTHS, so Fill and
        /// Parameters can pair each flag with its column by index.
        /// </summary>
        private readonly bool[] m_Months = new bool[12];

        public WASetup()
        {
            // The formula must exist before Clear runs, because Clear ends with
            // FormulaKey.Clear(); in the other order this would throw NullReferenceException.
            FormulaKey = (IEventHandler)ComponentFactory.NewComponent(m_EVENTHANDLERMoniker, null);
            Clear();
        }

        #region Properties

        public int WASetupKey { get; set; }
        public int BranchKey { get; set; }
        public string NodeName { get; set; }
        public string NodeSource { get; set; }
        public IEventHandler FormulaKey { get; private set; }

        public bool UseJanAsWinterMonth { get { return m_Months[0]; } set { m_Months[0] = value; } }
        public bool UseFebAsWinterMonth { get { return m_Months[1]; } set { m_Months[1] = value; } }
        public bool UseMarchAsWinterMonth { get { return m_Months[2]; } set { m_Months[2] = value; } }
        public bool UseAprilAsWinterMonth { get { return m_Months[3]; } set { m_Months[3] = value; } }
        public bool UseMayAsWinterMonth { get { return m_Months[4]; } set { m_Months[4] = value; } }
        public bool UseJunAsWinterMonth { get { return m_Months[5]; } set { m_Months[5] = value; } }
        public bool UseJulyAsWinterMonth { get { return m_Months[6]; } set { m_Months[6] = value; } }
        public bool UseAugAsWinterMonth { get { return m_Months[7]; } set { m_Months[7] = value; } }
        public bool UseSepAsWinterMonth { get { return m_Months[8]; } set { m_Months[8] = value; } }
        public bool UseOctAsWinterMonth { get { return m_Months[9]; } set { m_Months[9] = value; } }
        public bool UseNovAsWinterMonth { get { return m_Months[10]; } set { m_Months[10] = value; } }
        public bool UseDecAsWinterMonth { get { return m_Months[11]; } set { m_Months[11] = value; } }

        public bool UseInterimAverage { get; set; }
        public double InterimAverage { get; set; }
        public bool UseClassAverage { get; set; }
        public bool CopyFromPreviousAccount { get; set; }

        #endregion

        #region Public Methods

        public Result Add()
        {
            // m_COLUMNS has 20 names: 8 fixed ones plus 12 month columns. It is declared after
            // m_MONTHS because static fields initialize in text order.
            string l_sSql = "INSERT INTO \"WASetup\" (" + string.Join(", ", m_COLUMNS.Select(c => "\"" + c + "\"")) + ") VALUES (" +
                string.Join(", ", m_COLUMNS.Select(c => "@" + c)) + ") RETURNING \"WASetupKey\"";

            // The key that RETURNING gives back is written to WASetupKey, so after a successful
            // Add this component refers to the new row. If the insert fails, the old key stays.
            return Execute(this, l_sSql, p_Command => WASetupKey = (int)p_Command.ExecuteScalar(), Parameters());
        }

        public Result Update()
        {
            // Writes all 20 columns but not SortOrder. A key with no row changes nothing and still
            // returns Success, because the row count is not read.
            string l_sSql = "UPDATE \"WASetup\" SET " + string.Join(", ", m_COLUMNS.Select(c => "\"" + c + "\" = @" + c)) +
                " WHERE \"WASetupKey\" = @WASetupKey";

            return Execute(this, l_sSql, p_Command => p_Command.ExecuteNonQuery(), Parameters());
        }

        public Result Delete()
        {
            // Deleting a missing key also returns Success, and the properties are left as they
            // were.
            return Execute(this, "DELETE FROM \"WASetup\" WHERE \"WASetupKey\" = @WASetupKey",
                p_Command => p_Command.ExecuteNonQuery(), "WASetupKey", WASetupKey);
        }

        public Result LoadByKey()
        {
            Result l_result = Result.Success;

            // If no row matches, Fill is not called and the properties keep their earlier values
            // rather than being cleared.
            l_result += Execute(this, "SELECT * FROM \"WASetup\" WHERE \"WASetupKey\" = @WASetupKey", p_Command =>
            {
                using (NpgsqlDataReader l_reader = p_Command.ExecuteReader())
                {
                    if (l_reader.Read())
                    {
                        Fill(l_reader);
                    }
                }
            }, "WASetupKey", WASetupKey);

            // The formula is loaded only after a successful row load with a formula key above 0.
            // If its load fails, that result is dropped and only the result of the Clear call is
            // added.
            if (l_result.IsSuccess && FormulaKey.HandlerKey > 0 && !FormulaKey.LoadByKey().IsSuccess)
            {
                // the formula was deleted since
                l_result += FormulaKey.Clear();
            }

            return l_result;
        }

        public Result Clear()
        {
            WASetupKey = BranchKey = NullDefault.IntDefault;
            NodeName = NodeSource = NullDefault.StringDefault;
            Array.Clear(m_Months, 0, m_Months.Length);
            UseInterimAverage = UseClassAverage = CopyFromPreviousAccount = NullDefault.BoolDefault;
            InterimAverage = NullDefault.DoubleDefault;

            return FormulaKey.Clear();
        }

        /// <summary>
        /// Copies the other node's formula key and display name into this component's own formula,
        /// so the two nodes never share one formula object. Nothing is read from or written to the
        /// database.
        /// </summary>
        public Result CopyFrom(IWASetup p_objWASetup)
        {
            WASetupKey = p_objWASetup.WASetupKey;
            BranchKey = p_objWASetup.BranchKey;
            NodeName = p_objWASetup.NodeName;
            NodeSource = p_objWASetup.NodeSource;
            FormulaKey.HandlerKey = p_objWASetup.FormulaKey.HandlerKey;
            FormulaKey.HandlerDisplayName = p_objWASetup.FormulaKey.HandlerDisplayName;
            UseInterimAverage = p_objWASetup.UseInterimAverage;
            InterimAverage = p_objWASetup.InterimAverage;
            UseClassAverage = p_objWASetup.UseClassAverage;
            CopyFromPreviousAccount = p_objWASetup.CopyFromPreviousAccount;
            UseJanAsWinterMonth = p_objWASetup.UseJanAsWinterMonth;
            UseFebAsWinterMonth = p_objWASetup.UseFebAsWinterMonth;
            UseMarchAsWinterMonth = p_objWASetup.UseMarchAsWinterMonth;
            UseAprilAsWinterMonth = p_objWASetup.UseAprilAsWinterMonth;
            UseMayAsWinterMonth = p_objWASetup.UseMayAsWinterMonth;
            UseJunAsWinterMonth = p_objWASetup.UseJunAsWinterMonth;
            UseJulyAsWinterMonth = p_objWASetup.UseJulyAsWinterMonth;
            UseAugAsWinterMonth = p_objWASetup.UseAugAsWinterMonth;
            UseSepAsWinterMonth = p_objWASetup.UseSepAsWinterMonth;
            UseOctAsWinterMonth = p_objWASetup.UseOctAsWinterMonth;
            UseNovAsWinterMonth = p_objWASetup.UseNovAsWinterMonth;
            UseDecAsWinterMonth = p_objWASetup.UseDecAsWinterMonth;

            return Result.Success;
        }

        public Result SetSortOrder(int p_iWASetupKey)
        {
            // Ranks the children of parent p_iWASetupKey; this node's own fields are not used. In
            // PostgreSQL false sorts before true, so the node named like the localized OTHERNode
            // string goes last. For example, children B, A and that node get positions 1 for A, 2
            // for B and 3 for the other node.
            string l_sSql = "UPDATE \"WASetup\" w SET \"SortOrder\" = o.\"Position\" FROM (SELECT \"WASetupKey\", " +
                "row_number() OVER (ORDER BY \"NodeName\" = @OtherNode, \"NodeName\") AS \"Position\" FROM \"WASetup\" " +
                "WHERE \"BranchKey\" = @BranchKey) o WHERE w.\"WASetupKey\" = o.\"WASetupKey\"";

            return Execute(this, l_sSql, p_Command => p_Command.ExecuteNonQuery(),
                "OtherNode", Strings.LoadLocalString("OTHERNode", this), "BranchKey", p_iWASetupKey);
        }

        public Result CheckForChildren(int p_iWASetupKey, ref bool p_bHasChildren)
        {
            bool l_bHasChildren = NullDefault.BoolDefault;

            // EXISTS always yields one boolean row, so ExecuteScalar never returns null here.
            Result l_result = Execute(this, "SELECT EXISTS (SELECT 1 FROM \"WASetup\" WHERE \"BranchKey\" = @BranchKey)",
                p_Command => l_bHasChildren = (bool)p_Command.ExecuteScalar(), "BranchKey", p_iWASetupKey);

            // Assigned even when the query failed, in which case the caller gets
            // NullDefault.BoolDefault.
            p_bHasChildren = l_bHasChildren;
            return l_result;
        }

        public Result LoadNodeDetailList(string p_sNodeSource, ref DataSetPager p_objNodeList, ArrayList p_alUsedNodes)
        {
            // For example, "Account.Zone" becomes table Account and column Zone. "Zone" or "a.b.c"
            // is rejected before any database call, and p_objNodeList is left untouched.
            string[] l_sNodeSource = p_sNodeSource.Split('.');

            if (l_sNodeSource.Length != 2)
            {
                return new Result(this, ResultCodes.INVALIDNodeSource, ResultSeverity.Error,
                    "Node source \"" + p_sNodeSource + "\" is not Table.Column in LoadNodeDetailList().");
            }

            NpgsqlCommandBuilder l_quote = new NpgsqlCommandBuilder();
            // QuoteIdentifier wraps the names in double quotes, so they match case-sensitively.
            // The ::text cast lets values be compared with the text array of used nodes, and ORDER
            // BY 1 sorts them as text, so "10" comes before "9".
            string l_sColumn = l_quote.QuoteIdentifier(l_sNodeSource[1]) + "::text";
            string l_sSql = "SELECT DISTINCT " + l_sColumn + " AS \"NodeValue\" FROM " + l_quote.QuoteIdentifier(l_sNodeSource[0]) +
                " WHERE " + l_sColumn + " IS NOT NULL AND NOT (" + l_sColumn + " = ANY (@Used)) ORDER BY 1";

            DataSetPager l_objNodeList = new DataSetPager();
            DataTable l_dtNodes = l_objNodeList.Tables.Add();
            // The pager is handed out before the query runs, so after a database failure the
            // caller still gets one empty table.
            p_objNodeList = l_objNodeList;

            // Each used node becomes a string and the whole set is bound as one array. With no
            // used nodes, = ANY of an empty array is false, so no value is excluded.
            return Execute(this, l_sSql, p_Command => new NpgsqlDataAdapter(p_Command).Fill(l_dtNodes),
                "Used", p_alUsedNodes.Cast<object>().Select(Converter.CastToString).ToArray());
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Runs a statement with the parameters given as name, value pairs; a database error becomes the result.
        /// </summary>
        internal static Result Execute(object p_objSource, string p_sSql, Action<NpgsqlCommand> p_Body, params object[] p_NamesAndValues)
        {
            try
            {
                using (NpgsqlConnection l_connection = DataAccess.Open())
                using (NpgsqlCommand l_command = new NpgsqlCommand(p_sSql, l_connection))
                {
                    // The values come in name, value pairs: ("BranchKey", 5, "OtherNode", "x")
                    // adds two parameters. An odd count throws IndexOutOfRangeException inside the
                    // try, so it comes back as FAILEDDatabase.
                    for (int i = 0; i < p_NamesAndValues.Length; i += 2)
                    {
                        l_command.Parameters.AddWithValue((string)p_NamesAndValues[i], p_NamesAndValues[i + 1]);
                    }

                    // Runs inside the using blocks, so a reader opened by the body must finish
                    // before the connection is disposed. Any exception, including a failed cast in
                    // the body, becomes the message of the error result.
                    p_Body(l_command);
                }
            }
            catch (Exception l_exception)
            {
                return new Result(p_objSource, ResultCodes.FAILEDDatabase, ResultSeverity.Error, l_exception.Message);
            }

            return Result.Success;
        }

        /// <summary>Sets the values from a WASetup row; the formula gets its key only.</summary>
        internal void Fill(IDataRecord p_Record)
        {
            // The casts are direct, so a NULL column (DBNull) throws InvalidCastException, and
            // Execute reports it as FAILEDDatabase with some fields already set.
            WASetupKey = (int)p_Record["WASetupKey"];
            BranchKey = (int)p_Record["BranchKey"];
            NodeName = (string)p_Record["NodeName"];
            NodeSource = (string)p_Record["NodeSource"];
            // The formula is cleared and given only its key. The display name stays unloaded until
            // LoadByKey loads the formula, which LoadWhere never does.
            FormulaKey.Clear();
            FormulaKey.HandlerKey = (int)p_Record["FormulaKey"];
            UseInterimAverage = (bool)p_Record["UseInterimAverage"];
            InterimAverage = (double)p_Record["InterimAverage"];
            UseClassAverage = (bool)p_Record["UseClassAverage"];
            CopyFromPreviousAccount = (bool)p_Record["CopyFromPreviousAccount"];

            for (int i = 0; i < m_MONTHS.Length; i++)
            {
                // The column name is built from the month spelling; index 2 gives
                // "UseMarchAsWinterMonth".
                m_Months[i] = (bool)p_Record["Use" + m_MONTHS[i] + "AsWinterMonth"];
            }
        }

        #endregion

        #region Private Methods

        /// <summary>The key and the stored columns as name, value pairs.</summary>
        private object[] Parameters()
        {
            // The names match the @ parameters of Add and Update. WASetupKey is included for the
            // WHERE clause of Update.
            List<object> l_values = new List<object> { "WASetupKey", WASetupKey, "BranchKey", BranchKey, "NodeName", NodeName,
                "NodeSource", NodeSource, "FormulaKey", FormulaKey.HandlerKey, "UseInterimAverage", UseInterimAverage,
                "InterimAverage", InterimAverage, "UseClassAverage", UseClassAverage, "CopyFromPreviousAccount", CopyFromPreviousAccount };

            for (int i = 0; i < m_MONTHS.Length; i++)
            {
                l_values.Add("Use" + m_MONTHS[i] + "AsWinterMonth");
                // Twelve more pairs follow the nine fixed ones, 42 entries in all.
                l_values.Add(m_Months[i]);
            }

            return l_values.ToArray();
        }

        #endregion
    }
}
