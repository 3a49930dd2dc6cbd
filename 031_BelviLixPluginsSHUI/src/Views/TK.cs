namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>
    /// Keys shared by the load views and the material settings: the load grid's detail column, and
    /// the load details (materials, thicknesses, unit masses), also stored as a material template's type.
    /// </summary>
    public static class TK
    {
        public const string LOAD_DETAIL_KEY = "LoadDetail";
        public const string LOAD_PIPE_MATERIAL_KEY = "PipeMaterial";
        public const string LOAD_PIPE_INSULATION_MATERIAL_KEY = "PipeInsulationMaterial";
        public const string LOAD_PIPE_INSULATION_THICKNESS_KEY = "PipeInsulationThickness";
        public const string LOAD_PIPE_MEDIUM_MATERIAL_KEY = "PipeMediumMaterial";
        public const string LOAD_DUCT_MATERIAL_KEY = "DuctMaterial";
        public const string LOAD_DUCT_THICKNESS_KEY = "DuctThickness";
        public const string LOAD_DUCT_INSULATION_MATERIAL_KEY = "DuctInsulationMaterial";
        public const string LOAD_DUCT_INSULATION_THICKNESS_KEY = "DuctInsulationThickness";
        public const string LOAD_DUCT_MEDIUM_MATERIAL_KEY = "DuctMediumMaterial";
        public const string LOAD_CABLE_UNIT_MASS_KEY = "CableUnitMass";
        public const string LOAD_TRAY_UNIT_MASS_KEY = "TrayUnitMass";
    }
}
