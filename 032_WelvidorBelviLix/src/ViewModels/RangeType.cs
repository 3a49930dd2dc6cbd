/*
 * Bit-flag scopes for choosing elements, each a single power of two from 1 to 2048, so scopes
 * combine with bitwise OR: Selection | View is 6. The alias names below add no new bits; each
 * shares the value of its target, so testing an alias tests that target's bit.
 */
namespace Welvidor.BelviLix.ViewModels
{
    #region RangeType
    //*************************************
    //                                    *
    //           RangeType                *
    //                                    *
    //*************************************

    [System.Flags]
    public enum RangeType
    {
        /// <summary>
        /// None is 0, and HasFlag(None) is true for any value, so test for None with equality
        /// instead.
        /// </summary>
        None = 0,
        Project = 1,
        View = 2,
        Selection = 4,
        PreSelection = 8,
        System = 16,
        Network = 32,
        Branch = 64,
        Space = 128,
        Area = 256,
        Views = 512,
        Levels = 1024,
        /// <summary>
        /// All sets bits 0 through 15, covering every named bit including PreselectionOrView. Every
        /// single bit ORed together gives 4095, not 0xFFFF, so such a combination does not equal
        /// All.
        /// </summary>
        All = 0xFFFF,
        // The current selection, else the active view.
        PreselectionOrView = 2048,
        // The names the element selector, part numbering, LOD selection and parameter merge (051)
        // read.
        DLNone = None,
        /// <summary>
        /// Since aliases share values, ToString on such a value may print any of the names that
        /// share it.
        /// </summary>
        Empty = None,
        DLPro = Project,
        Document = Project,
        DocumentLevel = Project,
        DLView = View,
        ActiveView = View,
        CurrentView = View,
        AllElementsInView = View,
        DocumentSelection = View,
        SRSelection = Selection,
        Selected = Selection,
        selected_in_platform = Selection,
        SRPreSelection = PreSelection,
        Preselection = PreSelection,
        DLDomain = System,
        SRNetwork = Network,
        SRBranch = Branch,
        Hideable = Views,
        Group = Views,
        selected_sheets = Views,
        AllLevels = Levels,
        selected_levels = Levels
    };
    //*******************************************
    //                                          *
    //    END of RangeType enum                 *
    //                                          *
    //*******************************************
    #endregion
}
