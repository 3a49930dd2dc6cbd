/*
 * Gives each shared-parameter id of the electrical network export a constant on a static class,
 * each equal to the CSharedParamId member of the same name, so callers can write RevitParameters.X
 * in place of CSharedParamId.X. A const of type CSharedParamId is only possible because that type
 * is an enum, so every field here is a compile-time value that works in switch case labels and
 * attribute arguments, and the class holds no state.
 */
namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The shared parameters of the electrical network export, by the names the export configuration uses.
    /// </summary>
    public static class RevitParameters
    {
        /// <summary>
        /// Being const, each value is copied into the calling assembly when that assembly is built,
        /// so a caller built against an older numbering of CSharedParamId keeps the old number
        /// until it is rebuilt. The right-hand side names the enum member directly, so renaming or
        /// removing a member stops this class from compiling until the matching line changes as
        /// well.
        /// </summary>
        public const CSharedParamId ELECTRICAL_NW_BREAKING_CAPACITY_C = CSharedParamId.ELECTRICAL_NW_BREAKING_CAPACITY_C;
        public const CSharedParamId ELECTRICAL_NW_CABLE_LENGTH_C = CSharedParamId.ELECTRICAL_NW_CABLE_LENGTH_C;
        public const CSharedParamId ELECTRICAL_NW_CABLE_NAME_C = CSharedParamId.ELECTRICAL_NW_CABLE_NAME_C;
        public const CSharedParamId ELECTRICAL_NW_CABLE_TYPE_PE_C = CSharedParamId.ELECTRICAL_NW_CABLE_TYPE_PE_C;
        public const CSharedParamId ELECTRICAL_NW_CB_DESCRIPTION_C = CSharedParamId.ELECTRICAL_NW_CB_DESCRIPTION_C;
        public const CSharedParamId ELECTRICAL_NW_CB_RATING_C = CSharedParamId.ELECTRICAL_NW_CB_RATING_C;
        public const CSharedParamId ELECTRICAL_NW_CB_TYPE_C = CSharedParamId.ELECTRICAL_NW_CB_TYPE_C;
        public const CSharedParamId ELECTRICAL_NW_CIRCUIT_NUMBER_C = CSharedParamId.ELECTRICAL_NW_CIRCUIT_NUMBER_C;
        public const CSharedParamId ELECTRICAL_NW_CIRCUIT_TYPE_C = CSharedParamId.ELECTRICAL_NW_CIRCUIT_TYPE_C;
        public const CSharedParamId ELECTRICAL_NW_CONDUCTOR_C = CSharedParamId.ELECTRICAL_NW_CONDUCTOR_C;
        public const CSharedParamId ELECTRICAL_NW_CONDUCTOR_PE_C = CSharedParamId.ELECTRICAL_NW_CONDUCTOR_PE_C;
        public const CSharedParamId ELECTRICAL_NW_CORRECTION_F_C = CSharedParamId.ELECTRICAL_NW_CORRECTION_F_C;
        public const CSharedParamId ELECTRICAL_NW_CROSSECTIONAL_PE_C = CSharedParamId.ELECTRICAL_NW_CROSSECTIONAL_PE_C;
        public const CSharedParamId ELECTRICAL_NW_CROSSECTIONAL_PHASE_C = CSharedParamId.ELECTRICAL_NW_CROSSECTIONAL_PHASE_C;
        public const CSharedParamId ELECTRICAL_NW_DESCRIPTION_1_C = CSharedParamId.ELECTRICAL_NW_DESCRIPTION_1_C;
        public const CSharedParamId ELECTRICAL_NW_DESCRIPTION_2_C = CSharedParamId.ELECTRICAL_NW_DESCRIPTION_2_C;
        public const CSharedParamId ELECTRICAL_NW_DESCRIPTION_3_C = CSharedParamId.ELECTRICAL_NW_DESCRIPTION_3_C;
        /// <summary>
        /// Names ending in _P sit among those ending in _C in plain alphabetical order; the suffix
        /// is carried over unchanged from the enum member, and nothing in this class treats the two
        /// groups differently.
        /// </summary>
        public const CSharedParamId ELECTRICAL_NW_DIVERSITY_P = CSharedParamId.ELECTRICAL_NW_DIVERSITY_P;
        public const CSharedParamId ELECTRICAL_NW_DROP_C = CSharedParamId.ELECTRICAL_NW_DROP_C;
        public const CSharedParamId ELECTRICAL_NW_FAMILY_C = CSharedParamId.ELECTRICAL_NW_FAMILY_C;
        public const CSharedParamId ELECTRICAL_NW_INSTALLATION_M_C = CSharedParamId.ELECTRICAL_NW_INSTALLATION_M_C;
        public const CSharedParamId ELECTRICAL_NW_INSULATION_C = CSharedParamId.ELECTRICAL_NW_INSULATION_C;
        public const CSharedParamId ELECTRICAL_NW_INSULATION_PE_C = CSharedParamId.ELECTRICAL_NW_INSULATION_PE_C;
        public const CSharedParamId ELECTRICAL_NW_MANUFACTURER_C = CSharedParamId.ELECTRICAL_NW_MANUFACTURER_C;
        public const CSharedParamId ELECTRICAL_NW_MAX_CABLE_LENGTH_C = CSharedParamId.ELECTRICAL_NW_MAX_CABLE_LENGTH_C;
        public const CSharedParamId ELECTRICAL_NW_NEUTRAL_AREA_C = CSharedParamId.ELECTRICAL_NW_NEUTRAL_AREA_C;
        public const CSharedParamId ELECTRICAL_NW_NEUTRAL_MATERIAL_C = CSharedParamId.ELECTRICAL_NW_NEUTRAL_MATERIAL_C;
        public const CSharedParamId ELECTRICAL_NW_NEUTRAL_NOT_USED_C = CSharedParamId.ELECTRICAL_NW_NEUTRAL_NOT_USED_C;
        public const CSharedParamId ELECTRICAL_NW_NOMINAL_CAPACITY_C = CSharedParamId.ELECTRICAL_NW_NOMINAL_CAPACITY_C;
        public const CSharedParamId ELECTRICAL_NW_PARALLEL_CABLES_C = CSharedParamId.ELECTRICAL_NW_PARALLEL_CABLES_C;
        public const CSharedParamId ELECTRICAL_NW_RCD_CLASS_C = CSharedParamId.ELECTRICAL_NW_RCD_CLASS_C;
        public const CSharedParamId ELECTRICAL_NW_RCD_TYPE_C = CSharedParamId.ELECTRICAL_NW_RCD_TYPE_C;
        public const CSharedParamId ELECTRICAL_NW_RCD_VALUE_C = CSharedParamId.ELECTRICAL_NW_RCD_VALUE_C;
        public const CSharedParamId ELECTRICAL_NW_REFERENCE_M_C = CSharedParamId.ELECTRICAL_NW_REFERENCE_M_C;
        public const CSharedParamId ELECTRICAL_NW_SURPLUS_P = CSharedParamId.ELECTRICAL_NW_SURPLUS_P;
        public const CSharedParamId ELECTRICAL_NW_TOUCHING_C = CSharedParamId.ELECTRICAL_NW_TOUCHING_C;
        public const CSharedParamId ELECTRICAL_NW_TRAY_NUMBER_C = CSharedParamId.ELECTRICAL_NW_TRAY_NUMBER_C;
        public const CSharedParamId ELECTRICAL_NW_TRIP_PARAM_C = CSharedParamId.ELECTRICAL_NW_TRIP_PARAM_C;
        /// <summary>
        /// These two are spelled ELELECTRICAL, exactly like their enum members, so any lookup by
        /// name has to use that spelling, and a search for the ELECTRICAL_NW prefix does not find
        /// them.
        /// </summary>
        public const CSharedParamId ELELECTRICAL_NW_IMPEDANCE_P = CSharedParamId.ELELECTRICAL_NW_IMPEDANCE_P;
        public const CSharedParamId ELELECTRICAL_NW_RATED_POWER_P = CSharedParamId.ELELECTRICAL_NW_RATED_POWER_P;
        /// <summary>
        /// The short-circuit current and voltage ids carry no ELECTRICAL_NW prefix, so they sort to
        /// the end of the list; their values come from the same enum as the rest.
        /// </summary>
        public const CSharedParamId MAX_1_PHASE_SHORT_CIRCUIT_CURRENT = CSharedParamId.MAX_1_PHASE_SHORT_CIRCUIT_CURRENT;
        public const CSharedParamId MAX_3_PHASE_SHORT_CIRCUIT_CURRENT = CSharedParamId.MAX_3_PHASE_SHORT_CIRCUIT_CURRENT;
        public const CSharedParamId MIN_1_PHASE_SHORT_CIRCUIT_CURRENT = CSharedParamId.MIN_1_PHASE_SHORT_CIRCUIT_CURRENT;
        public const CSharedParamId SECONDARY_VOLTAGE = CSharedParamId.SECONDARY_VOLTAGE;
        public const CSharedParamId VOLTAGE = CSharedParamId.VOLTAGE;
    }
}
