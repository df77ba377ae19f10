namespace Welririx.Billing
{
    using System.Collections;
    using System.Data;
    using Welririx.Core;

    /// <summary>
    /// A list of winter average setup nodes.
    /// </summary>
    public interface IWASetupCollection : IEnumerable
    {
        /// <summary>
        /// Nodes from the last Load or LoadChildWASetups call; the applet reads zero as "no
        /// children".
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Zero-based, in the order the last load returned the nodes.
        /// </summary>
        IWASetup this[int p_iIndex] { get; }

        /// <summary>Loads every node.</summary>
        Result Load();

        /// <summary>Loads the children of the branch in sort order, the OTHER node last.</summary>
        Result LoadChildWASetups(int p_iBranchKey, string p_sOtherNodeName);

        /// <summary>Fills the table from the config file of that name: gcWASetupAccount (display name), gcNodeSource (Table.Column).</summary>
        Result LoadWAAccountSchemes(string p_sConfigName, ref DataTable p_dtWAAccountSchemes);
    }
}
