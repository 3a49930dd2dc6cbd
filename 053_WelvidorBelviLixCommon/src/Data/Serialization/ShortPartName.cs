using System.ComponentModel;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Part kinds of the eKlimax export, found from an element's short part name: by the member's
    /// description where it has one, else by its name. A rectangular duct with no short part name
    /// is "L" (longer than 900 mm) or "LT"; these two read the duct's own width, height and length.
    /// </summary>
    public enum ShortPartName
    {
        Unknown = 0,
        ExportBox,
        [Description("LT")]
        ExportBoxDescentric,
        [Description("L")]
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
