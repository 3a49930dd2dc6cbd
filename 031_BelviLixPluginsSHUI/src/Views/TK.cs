/*
 * Holds string constants that name tables and columns shared between views and view models,
 * grouped by prefix: LOAD_ for load tables and material keys, MEP_ for the MEP load table,
 * SH_CHECH_ and SH_CHECK_ for checks and their results, SH_DRILL_ for drill points and
 * SH_SUPPORT_FORCE_ for support forces. Because the members are const, their values are copied
 * into each assembly that uses them when it compiles, so changing a value takes effect there only
 * after that assembly is rebuilt.
 */
namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>
    /// Names shared by the load, check and drill-point views and their view models: the tables and
    /// columns of their grids' data sets, and the load-detail kinds (also stored as a material
    /// template's type). Each value is its own name.
    /// </summary>
    public static class TK
    {
        /// <summary>
        /// The basic and detail load groups share one shape: a _TABLE_NAME, a _PARENT_NO and a
        /// _PARENTTOCHILED entry; the check groups repeat it.
        /// </summary>
        public const string LOAD_BASIC_PARENTTOCHILED = "LOAD_BASIC_PARENTTOCHILED";
        public const string LOAD_BASIC_PARENT_NO = "LOAD_BASIC_PARENT_NO";
        public const string LOAD_BASIC_TABLE_NAME = "LOAD_BASIC_TABLE_NAME";
        /// <summary>
        /// Material and unit-mass names come in pairs, a plain name and a _KEY name, e.g.
        /// LOAD_CABLE_UNIT_MASS and LOAD_CABLE_UNIT_MASS_KEY; the two are different strings and are
        /// not interchangeable.
        /// </summary>
        public const string LOAD_CABLE_UNIT_MASS = "LOAD_CABLE_UNIT_MASS";
        public const string LOAD_CABLE_UNIT_MASS_KEY = "LOAD_CABLE_UNIT_MASS_KEY";
        public const string LOAD_DETAIL_AVAILABLE = "LOAD_DETAIL_AVAILABLE";
        public const string LOAD_DETAIL_KEY = "LOAD_DETAIL_KEY";
        public const string LOAD_DETAIL_NAME = "LOAD_DETAIL_NAME";
        public const string LOAD_DETAIL_PARENTTOCHILED = "LOAD_DETAIL_PARENTTOCHILED";
        public const string LOAD_DETAIL_PARENT_NO = "LOAD_DETAIL_PARENT_NO";
        public const string LOAD_DETAIL_TABLE_NAME = "LOAD_DETAIL_TABLE_NAME";
        public const string LOAD_DETAIL_VALUE = "LOAD_DETAIL_VALUE";
        public const string LOAD_DETAIL_VISIBILITY = "LOAD_DETAIL_VISIBILITY";
        /// <summary>
        /// Duct and pipe variants share the plain insulation and medium names
        /// (LOAD_INSULATION_MATERIAL, LOAD_INSULATION_THICKNESS, LOAD_MEDIUM_MATERIAL), but each
        /// has its own _KEY names.
        /// </summary>
        public const string LOAD_DUCT_INSULATION_MATERIAL_KEY = "LOAD_DUCT_INSULATION_MATERIAL_KEY";
        public const string LOAD_DUCT_INSULATION_THICKNESS_KEY = "LOAD_DUCT_INSULATION_THICKNESS_KEY";
        public const string LOAD_DUCT_MATERIAL = "LOAD_DUCT_MATERIAL";
        public const string LOAD_DUCT_MATERIAL_KEY = "LOAD_DUCT_MATERIAL_KEY";
        public const string LOAD_DUCT_MEDIUM_MATERIAL_KEY = "LOAD_DUCT_MEDIUM_MATERIAL_KEY";
        public const string LOAD_DUCT_THICKNESS = "LOAD_DUCT_THICKNESS";
        public const string LOAD_DUCT_THICKNESS_KEY = "LOAD_DUCT_THICKNESS_KEY";
        public const string LOAD_INSULATION_MATERIAL = "LOAD_INSULATION_MATERIAL";
        public const string LOAD_INSULATION_THICKNESS = "LOAD_INSULATION_THICKNESS";
        public const string LOAD_MEDIUM_MATERIAL = "LOAD_MEDIUM_MATERIAL";
        public const string LOAD_PIPE_INSULATION_MATERIAL_KEY = "LOAD_PIPE_INSULATION_MATERIAL_KEY";
        public const string LOAD_PIPE_INSULATION_THICKNESS_KEY = "LOAD_PIPE_INSULATION_THICKNESS_KEY";
        public const string LOAD_PIPE_MATERIAL = "LOAD_PIPE_MATERIAL";
        public const string LOAD_PIPE_MATERIAL_KEY = "LOAD_PIPE_MATERIAL_KEY";
        public const string LOAD_PIPE_MEDIUM_MATERIAL_KEY = "LOAD_PIPE_MEDIUM_MATERIAL_KEY";
        public const string LOAD_TRAY_UNIT_MASS = "LOAD_TRAY_UNIT_MASS";
        public const string LOAD_TRAY_UNIT_MASS_KEY = "LOAD_TRAY_UNIT_MASS_KEY";
        /// <summary>
        /// The MEP_ names stand apart from the LOAD_ groups and have no _PARENT_NO or
        /// _PARENTTOCHILED entry; MEP_LOAD_TABLE_NAME is the only table name among them.
        /// </summary>
        public const string MEP_BASIC_LOAD_N = "MEP_BASIC_LOAD_N";
        public const string MEP_BASIC_LOAD_T = "MEP_BASIC_LOAD_T";
        public const string MEP_LOAD_AVAILABLE = "MEP_LOAD_AVAILABLE";
        public const string MEP_LOAD_FACTOR = "MEP_LOAD_FACTOR";
        public const string MEP_LOAD_ID_NO = "MEP_LOAD_ID_NO";
        public const string MEP_LOAD_MASS = "MEP_LOAD_MASS";
        public const string MEP_LOAD_NO = "MEP_LOAD_NO";
        public const string MEP_LOAD_SPACE = "MEP_LOAD_SPACE";
        public const string MEP_LOAD_TABLE_NAME = "MEP_LOAD_TABLE_NAME";
        public const string MEP_LOAD_UNIT_MASS = "MEP_LOAD_UNIT_MASS";
        public const string MEP_LOAD_USER_DEFINED = "MEP_LOAD_USER_DEFINED";
        public const string MEP_LOAD_VALUE = "MEP_LOAD_VALUE";
        public const string MEP_LOAD_WIDTH = "MEP_LOAD_WIDTH";
        public const string MEP_SPECIFICATION = "MEP_SPECIFICATION";
        public const string MEP_TYPE = "MEP_TYPE";
        /// <summary>
        /// The check table names use the SH_CHECH_ prefix while their column names use SH_CHECK_;
        /// the strings are exactly as spelled, so refer to them through these constants rather than
        /// retyping them.
        /// </summary>
        public const string SH_CHECH_DETAIL_PARENTTOCHILED = "SH_CHECH_DETAIL_PARENTTOCHILED";
        public const string SH_CHECH_DETAIL_TABLE_NAME = "SH_CHECH_DETAIL_TABLE_NAME";
        public const string SH_CHECH_RESULT_DETAIL_TABLE_NAME = "SH_CHECH_RESULT_DETAIL_TABLE_NAME";
        public const string SH_CHECH_RESULT_TABLE_NAME = "SH_CHECH_RESULT_TABLE_NAME";
        public const string SH_CHECH_TABLE_NAME = "SH_CHECH_TABLE_NAME";
        public const string SH_CHECK_DETAIL_PARENT_NO = "SH_CHECK_DETAIL_PARENT_NO";
        public const string SH_CHECK_NO = "SH_CHECK_NO";
        public const string SH_CHECK_RESULT_DETAIL_PARENT_NO = "SH_CHECK_RESULT_DETAIL_PARENT_NO";
        public const string SH_CHECK_RESULT_DETAIL_POSITION = "SH_CHECK_RESULT_DETAIL_POSITION";
        public const string SH_CHECK_RESULT_DETAIL_VALUE = "SH_CHECK_RESULT_DETAIL_VALUE";
        public const string SH_CHECK_RESULT_NO = "SH_CHECK_RESULT_NO";
        public const string SH_CHECK_RESULT_PARENTTOCHILED = "SH_CHECK_RESULT_PARENTTOCHILED";
        public const string SH_CHECK_RESULT_POSITION = "SH_CHECK_RESULT_POSITION";
        public const string SH_CHECK_RESULT_VALUE = "SH_CHECK_RESULT_VALUE";
        public const string SH_CHECK_STATUS = "SH_CHECK_STATUS";
        public const string SH_DETAIL_CALCULATE_VALUE = "SH_DETAIL_CALCULATE_VALUE";
        public const string SH_DETAIL_CHECK_ITEM = "SH_DETAIL_CHECK_ITEM";
        public const string SH_DETAIL_CHECK_LIMIT = "SH_DETAIL_CHECK_LIMIT";
        public const string SH_DETAIL_CHECK_STATUS = "SH_DETAIL_CHECK_STATUS";
        /// <summary>
        /// SH_DRILL_POINT_TABLE_NAME and its columns; SH_DRILL_SH_NAME shares the SH_DRILL_ prefix
        /// but not the _POINT_ part.
        /// </summary>
        public const string SH_DRILL_POINT_COORDINATE = "SH_DRILL_POINT_COORDINATE";
        public const string SH_DRILL_POINT_DESCRIPTION = "SH_DRILL_POINT_DESCRIPTION";
        public const string SH_DRILL_POINT_NAME = "SH_DRILL_POINT_NAME";
        public const string SH_DRILL_POINT_NO = "SH_DRILL_POINT_NO";
        public const string SH_DRILL_POINT_TABLE_NAME = "SH_DRILL_POINT_TABLE_NAME";
        public const string SH_DRILL_SH_NAME = "SH_DRILL_SH_NAME";
        /// <summary>
        /// A table name plus a node number and two force values, one horizontal and one vertical.
        /// </summary>
        public const string SH_SUPPORT_FORCE_HORIZONTAL_VALUE = "SH_SUPPORT_FORCE_HORIZONTAL_VALUE";
        public const string SH_SUPPORT_FORCE_NODE_NO = "SH_SUPPORT_FORCE_NODE_NO";
        public const string SH_SUPPORT_FORCE_TABLE_NAME = "SH_SUPPORT_FORCE_TABLE_NAME";
        public const string SH_SUPPORT_FORCE_VERTICAL_VALUE = "SH_SUPPORT_FORCE_VERTICAL_VALUE";
        /// <summary>
        /// Unlike the rest, these two values end in mixed case, so any exact, case-sensitive
        /// comparison must use this casing.
        /// </summary>
        public const string MEP_BASIC_LOAD_Type = "MEP_BASIC_LOAD_Type";
        public const string MEP_BASIC_LOAD_Name = "MEP_BASIC_LOAD_Name";
    }
}
