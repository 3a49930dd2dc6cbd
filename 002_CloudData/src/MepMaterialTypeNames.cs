/*
 * Gives the string keys for MEP material categories (pipe, duct, insulation, cable and tray) as
 * public static fields, so callers share one spelling per key.
 */
namespace CloudData
{
    public class MepMaterialTypeNames
    {
        public static string PipeTypes = "PipeMaterialKey";
        public static string PipeInsulations = "PipeInsulationMaterialKey";
        public static string PipingMediums = "PipeMediumMaterialKey";

        public static string DuctTypes = "DuctMaterialKey";
        public static string DuctThickness = "DuctThicknessKey";
        public static string DuctInsulations = "DuctInsulationMaterialKey";

        public static string CableUnitMass = "CableUnitMassKey";
        public static string TrayUnitMass = "TrayUnitMassKey";

        public static string PipeInsulationThickness = "PipeInsulationThicknessKey";
        public static string DuctInsulationThickness = "DuctInsulationThicknessKey";
        /// <summary>
        /// Unlike the other values, this one has no "Key" suffix.
        /// </summary>
        public static string UserDefinedUnitMass = "UserDefinedUnitMass";
    }
}
