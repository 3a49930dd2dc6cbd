/*
 * Holds the column names of the spacing DataTable. The view model creates columns, fills cells and
 * builds filter and sort expressions from these strings.
 */
namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// 间距类表格key
    /// </summary>
    public class SpacingTableKey
    {
        /// <summary>
        /// These values are inserted unquoted into RowFilter and Select expressions, so they must
        /// stay valid bare column names.
        /// </summary>
        public static string SupportSpacing_SHSystem = "SHSystem";
        public static string SupportSpacing_Material = "Material";

        public static string SupportSpacing_HorDiameter = "HorDiameter";
        public static string SupportSpacing_HorSpacing = "HorSpacing";
        public static string SupportSpacing_HorInsSpacing = "HorInsSpacing";

        public static string SupportSpacing_VerSpacing = "VerSpacing";
        public static string SupportSpacing_VerInsSpacing = "VerInsSpacing";
        public static string SupportSpacing_VerDiameter = "VerDiameter";

        public static string Settings_GUID = "Guid";
    }
}
