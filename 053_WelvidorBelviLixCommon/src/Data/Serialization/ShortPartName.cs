namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Part kinds of the eKlimax export; the name is the part's short name in the export file.
    /// </summary>
    public enum ShortPartName
    {
        Unknown = 0,
        ExportBox,
        ExportBoxDescentric,
        ExportBoxEndswiched,
        ExportDamper,
        ExportDuctLined,
        ExportElbow45Horizontal,
        ExportElbow45Vertical,
        ExportElbow90Horizontal,
        ExportElbow90Vertical,
        ExportElbowFlexible,
        ExportElbowFlexible90V,
        ExportReducer,
        ExportReducerTransition,
        ExportSBall,
        ExportTBall,
        ExportYPieceBranch,
        ExportYPieceTrunk
    }
}
