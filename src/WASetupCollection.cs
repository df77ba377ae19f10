/*
 * Holds WASetup nodes read from the WASetup table. Load reads every row in key order, and
 * LoadChildWASetups reads the children of one branch. Both go through LoadWhere, which empties the
 * list and then builds one WASetup per row with Fill inside WASetup.Execute. LoadWAAccountSchemes
 * is separate: it appends account schemes from an XML file in the application's base directory to
 * a table the caller supplies.
 */
namespace Welririx.Billing
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Xml;
    using Npgsql;
    using Welririx.Core;

    /// <summary>
    /// A list of winter average setup nodes (moniker Welririx.Billing.WASetupCollection).
    /// </summary>
    public class WASetupCollection : IWASetupCollection
    {
        #region ResultCodes

        public struct ResultCodes
        {
            public const long FAILEDConfig = 0x1;
        }

        #endregion

        private readonly List<IWASetup> m_WASetups = new List<IWASetup>();

        public int Count
        {
            get { return m_WASetups.Count; }
        }

        public IWASetup this[int p_iIndex]
        {
            get { return m_WASetups[p_iIndex]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_WASetups.GetEnumerator();
        }

        public Result Load()
        {
            // "TRUE" fills the WHERE that LoadWhere always adds, so no row is filtered out.
            return LoadWhere("TRUE ORDER BY \"WASetupKey\"");
        }

        public Result LoadChildWASetups(int p_iBranchKey, string p_sOtherNodeName)
        {
            // The other node comes last, then rows follow SortOrder as SetSortOrder set it, and
            // ties fall back to the node name.
            return LoadWhere("\"BranchKey\" = @BranchKey ORDER BY \"NodeName\" = @OtherNode, \"SortOrder\", \"NodeName\"",
                "BranchKey", p_iBranchKey, "OtherNode", p_sOtherNodeName);
        }

        public Result LoadWAAccountSchemes(string p_sConfigName, ref DataTable p_dtWAAccountSchemes)
        {
            try
            {
                XmlDocument l_config = new XmlDocument();
                // For example, "WinterAverage" reads WinterAverage.xml from the base directory. A
                // missing file or bad XML returns FAILEDConfig, possibly after some rows were
                // already appended.
                l_config.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p_sConfigName + ".xml"));

                foreach (string l_sColumn in new[] { "gcWASetupAccount", "gcNodeSource" })
                {
                    // Columns are added only if missing, so repeated calls keep appending rows to
                    // the same two columns; rows are never cleared here.
                    if (!p_dtWAAccountSchemes.Columns.Contains(l_sColumn))
                    {
                        p_dtWAAccountSchemes.Columns.Add(l_sColumn, typeof(string));
                    }
                }

                // Reads only direct children of the root named AccountScheme. A missing attribute
                // is stored as an empty string, since that is what GetAttribute returns.
                foreach (XmlElement l_scheme in l_config.DocumentElement.SelectNodes("AccountScheme"))
                {
                    DataRow l_row = p_dtWAAccountSchemes.NewRow();
                    l_row["gcWASetupAccount"] = l_scheme.GetAttribute("Name");
                    l_row["gcNodeSource"] = l_scheme.GetAttribute("NodeSource");
                    p_dtWAAccountSchemes.Rows.Add(l_row);
                }
            }
            catch (Exception l_exception)
            {
                return new Result(this, ResultCodes.FAILEDConfig, ResultSeverity.Error,
                    "Unable to read config " + p_sConfigName + " in LoadWAAccountSchemes(): " + l_exception.Message);
            }

            return Result.Success;
        }

        private Result LoadWhere(string p_sWhereAndOrder, params object[] p_NamesAndValues)
        {
            // Cleared before the query, so a failed load leaves the list empty or holding only the
            // rows read before the error.
            m_WASetups.Clear();

            return WASetup.Execute(this, "SELECT * FROM \"WASetup\" WHERE " + p_sWhereAndOrder, p_Command =>
            {
                using (NpgsqlDataReader l_reader = p_Command.ExecuteReader())
                {
                    while (l_reader.Read())
                    {
                        WASetup l_objWASetup = new WASetup();
                        l_objWASetup.Fill(l_reader);
                        m_WASetups.Add(l_objWASetup);
                    }
                }
            }, p_NamesAndValues);
        }
    }
}
