namespace Welririx.Billing
{
    using System.Collections;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data.Paging;

    /// <summary>
    /// A node of the winter average setup tree: a scheme (BranchKey 1) or a detail node of a branch.
    /// </summary>
    public interface IWASetup
    {
        int WASetupKey { get; set; }

        /// <summary>The key of the parent node; 1 for a scheme.</summary>
        int BranchKey { get; set; }

        string NodeName { get; set; }

        /// <summary>The account attribute that splits the branch, "Table.Column".</summary>
        string NodeSource { get; set; }

        /// <summary>The formula: stored as its key, loaded with its display name.</summary>
        IEventHandler FormulaKey { get; }

        bool UseJanAsWinterMonth { get; set; }
        bool UseFebAsWinterMonth { get; set; }
        bool UseMarchAsWinterMonth { get; set; }
        bool UseAprilAsWinterMonth { get; set; }
        bool UseMayAsWinterMonth { get; set; }
        bool UseJunAsWinterMonth { get; set; }
        bool UseJulyAsWinterMonth { get; set; }
        bool UseAugAsWinterMonth { get; set; }
        bool UseSepAsWinterMonth { get; set; }
        bool UseOctAsWinterMonth { get; set; }
        bool UseNovAsWinterMonth { get; set; }
        bool UseDecAsWinterMonth { get; set; }

        bool UseInterimAverage { get; set; }
        double InterimAverage { get; set; }
        bool UseClassAverage { get; set; }
        bool CopyFromPreviousAccount { get; set; }

        /// <summary>Inserts a new row with a new key, which the component takes.</summary>
        Result Add();

        Result Update();

        /// <summary>Deletes the row; the component keeps its values.</summary>
        Result Delete();

        /// <summary>Loads the row of WASetupKey; a key with no row loads nothing.</summary>
        Result LoadByKey();

        Result Clear();

        Result CopyFrom(IWASetup p_objWASetup);

        /// <summary>Renumbers the children of the node: by name, the OTHER node last.</summary>
        Result SetSortOrder(int p_iWASetupKey);

        Result CheckForChildren(int p_iWASetupKey, ref bool p_bHasChildren);

        /// <summary>Fills Tables[0] with the distinct values of the node source, less those used.</summary>
        Result LoadNodeDetailList(string p_sNodeSource, ref DataSetPager p_objNodeList, ArrayList p_alUsedNodes);
    }
}
