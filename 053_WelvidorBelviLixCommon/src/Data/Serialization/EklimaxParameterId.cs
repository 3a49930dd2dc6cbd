using System.ComponentModel;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// The values an eKlimax part can carry. The size values are written under their description
    /// (the name without "id_"); the hanger, insulation and construction values under their name.
    /// </summary>
    public enum EklimaxParameterId
    {
        [Description("width")]
        id_width,
        [Description("height")]
        id_height,
        [Description("length")]
        id_length,
        [Description("endwidth")]
        id_endwidth,
        [Description("endheight")]
        id_endheight,
        [Description("branchwidth")]
        id_branchwidth,
        [Description("bypasswidth")]
        id_bypasswidth,
        [Description("upperwidth")]
        id_upperwidth,
        [Description("margin")]
        id_margin,
        [Description("angle")]
        id_angle,
        [Description("radius")]
        id_radius,
        [Description("thickness")]
        id_thickness,
        [Description("girth")]
        id_girth,
        [Description("chord")]
        id_chord,
        HangerManufacturer,
        HangerSymbol,
        HangerSize,
        HangerLength,
        pipeHangerSuspensionType,
        HangerRequired,
        HangerSpacingSize,
        HangerType,
        HeatingInsulation_material,
        HeatingInsulation_heatLoss,
        HeatingInsulation_symbol,
        CeilingInfo,
        CrosswallInfo,
        WallInfo
    }
}
