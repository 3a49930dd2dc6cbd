/*
 * Holds one fixed table of electrical network parameter mappings, each tying a Revit category and
 * a group (panel, transformer, circuit, cable or protection) to a transfer direction, an exchange
 * name, a Revit parameter and sometimes a unit. The table is built once, when the Instance
 * property first creates the single object, and is only read after that. Callers ask
 * ParameterItems for the entries of one group that take part in an export or an import. They can
 * turn an entry's unit into a short label with UnitAsString.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Electrical.ElectricalNetwork
{
    public class ElecNWParamConfig
    {
        /// <summary>
        /// Created lazily by Instance and then kept, so every caller shares this one object and the
        /// same parameter list.
        /// </summary>
        private static ElecNWParamConfig instance;
        /// <summary>
        /// Entry order is the order of the Add calls below, and ParameterItems keeps that order, so
        /// callers see each group's entries in this sequence.
        /// </summary>
        private List<ElecNWParamConfigItem> parameters;
        /// <summary>
        /// Private so that Instance is the only way to get an object; filling the list here means
        /// it is complete before anyone can query it.
        /// </summary>
        private ElecNWParamConfig() {
            InitParameters();
        }
        /// <summary>
        /// Replaces the list with a new one and fills it group by group. An entry marked Export is
        /// returned only for export queries, one marked Import only for import queries, and one
        /// marked All for both; ParameterItems relies on exactly this marking to filter.
        /// </summary>
        private void InitParameters() {
            parameters = new List<ElecNWParamConfigItem>();
            // Panel
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Panel, ElecNWParamOperation.Export, "Voltage", RevitParameters.VOLTAGE, UnitTypeId.Volts));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Panel, ElecNWParamOperation.Export, "Diversity", RevitParameters.ELECTRICAL_NW_DIVERSITY_P));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Panel, ElecNWParamOperation.Export, "ExpansionSurplus", RevitParameters.ELECTRICAL_NW_SURPLUS_P));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Panel, ElecNWParamOperation.All, "Max3PhaseShortCircuitCurrent", RevitParameters.MAX_3_PHASE_SHORT_CIRCUIT_CURRENT, UnitTypeId.Amperes));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Panel, ElecNWParamOperation.All, "Max1PhaseShortCircuitCurrent", RevitParameters.MAX_1_PHASE_SHORT_CIRCUIT_CURRENT, UnitTypeId.Amperes));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Panel, ElecNWParamOperation.All, "Min1PhaseShortCircuitCurrent", RevitParameters.MIN_1_PHASE_SHORT_CIRCUIT_CURRENT, UnitTypeId.Amperes));

            // Transformer
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Transformer, ElecNWParamOperation.All, "PrimaryVoltage", RevitParameters.VOLTAGE, UnitTypeId.Volts));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Transformer, ElecNWParamOperation.All, "SecondaryVoltage", RevitParameters.SECONDARY_VOLTAGE, UnitTypeId.Volts));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Transformer, ElecNWParamOperation.All, "ImpedancePercentage", RevitParameters.ELELECTRICAL_NW_IMPEDANCE_P, UnitTypeId.Percentage));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalEquipment, ElecNWParamGroup.Transformer, ElecNWParamOperation.All, "RatedPower", RevitParameters.ELELECTRICAL_NW_RATED_POWER_P, UnitTypeId.KilovoltAmperes));

            // Circuit
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.All, "MCCircuitNumber", RevitParameters.ELECTRICAL_NW_CIRCUIT_NUMBER_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.Export, "CircuitType", RevitParameters.ELECTRICAL_NW_CIRCUIT_TYPE_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.All, "Description", RevitParameters.ELECTRICAL_NW_DESCRIPTION_1_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.All, "Description2", RevitParameters.ELECTRICAL_NW_DESCRIPTION_2_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.All, "Description3", RevitParameters.ELECTRICAL_NW_DESCRIPTION_3_C));
            // The built-in Revit circuit parameters are passed as BuiltInParameter values, unlike
            // the RevitParameters constants used elsewhere. Both forms are mixed freely within one
            // group.
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.Export, "Voltage", BuiltInParameter.RBS_ELEC_VOLTAGE, UnitTypeId.Volts));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.Export, "NumberOfPhases", BuiltInParameter.RBS_ELEC_NUMBER_OF_POLES));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.Export, "CosPhi", BuiltInParameter.RBS_ELEC_POWER_FACTOR));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.Export, "Load", BuiltInParameter.RBS_ELEC_APPARENT_LOAD, UnitTypeId.Watts));
            // These three repeat the panel short-circuit entries with the same names and parameter
            // constants but on the circuit category. A lookup by name alone would match both, so
            // group must be used as well.
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.All, "Max3PhaseShortCircuitCurrent", RevitParameters.MAX_3_PHASE_SHORT_CIRCUIT_CURRENT, UnitTypeId.Amperes));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.All, "Max1PhaseShortCircuitCurrent", RevitParameters.MAX_1_PHASE_SHORT_CIRCUIT_CURRENT, UnitTypeId.Amperes));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Circuit, ElecNWParamOperation.All, "Min1PhaseShortCircuitCurrent", RevitParameters.MIN_1_PHASE_SHORT_CIRCUIT_CURRENT, UnitTypeId.Amperes));

            // Cable
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "WireType", BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_TYPE_PARAM));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "CableDescription", RevitParameters.ELECTRICAL_NW_CABLE_NAME_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "ConductorMaterialPhase", RevitParameters.ELECTRICAL_NW_CONDUCTOR_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "ConductorMaterialPE", RevitParameters.ELECTRICAL_NW_CONDUCTOR_PE_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "CableInsulation", RevitParameters.ELECTRICAL_NW_INSULATION_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "CrossSectionalAreaPhase", RevitParameters.ELECTRICAL_NW_CROSSECTIONAL_PHASE_C, UnitTypeId.SquareMillimeters));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "CrossSectionalAreaPE", RevitParameters.ELECTRICAL_NW_CROSSECTIONAL_PE_C, UnitTypeId.SquareMillimeters));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "ParallelCables", RevitParameters.ELECTRICAL_NW_PARALLEL_CABLES_C));
            // Length is export-only and, like MaxCableLength below, carries millimetres, which
            // UnitAsString turns into "mm".
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.Export, "Length", RevitParameters.ELECTRICAL_NW_CABLE_LENGTH_C, UnitTypeId.Millimeters));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "MaxCableLength", RevitParameters.ELECTRICAL_NW_MAX_CABLE_LENGTH_C, UnitTypeId.Millimeters));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "InstallationMethod", RevitParameters.ELECTRICAL_NW_INSTALLATION_M_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "ReferenceMethod", RevitParameters.ELECTRICAL_NW_REFERENCE_M_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "CableCorrectionFactor", RevitParameters.ELECTRICAL_NW_CORRECTION_F_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "NumberOfTrays", RevitParameters.ELECTRICAL_NW_TRAY_NUMBER_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "NumberOfAdditionalTouchingCircuits", RevitParameters.ELECTRICAL_NW_TOUCHING_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "VoltageDropInCable", RevitParameters.ELECTRICAL_NW_NOMINAL_CAPACITY_C, UnitTypeId.Percentage));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "VoltageDropFromMSB", RevitParameters.ELECTRICAL_NW_DROP_C, UnitTypeId.Percentage));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "NeutralNotUsed", RevitParameters.ELECTRICAL_NW_NEUTRAL_NOT_USED_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "ConductorMaterialNeutral", RevitParameters.ELECTRICAL_NW_NEUTRAL_MATERIAL_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "CrossSectionalAreaNeutral", RevitParameters.ELECTRICAL_NW_NEUTRAL_AREA_C, UnitTypeId.SquareMillimeters));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "WireTypePE", RevitParameters.ELECTRICAL_NW_CABLE_TYPE_PE_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Cable, ElecNWParamOperation.All, "CableInsulationPE", RevitParameters.ELECTRICAL_NW_INSULATION_PE_C));

            // Protection device
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "Manufacturer", RevitParameters.ELECTRICAL_NW_MANUFACTURER_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "Family", RevitParameters.ELECTRICAL_NW_FAMILY_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "CBType", RevitParameters.ELECTRICAL_NW_CB_TYPE_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "TripUnit", RevitParameters.ELECTRICAL_NW_TRIP_PARAM_C));
            // Rating appears twice under the same name. This built-in circuit rating serves both
            // directions, while the next entry's custom rating parameter is import-only. An export
            // for Protection thus returns ten entries with one Rating. An import returns all
            // eleven with both Rating entries, the built-in one first.
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "Rating", BuiltInParameter.RBS_ELEC_CIRCUIT_RATING_PARAM, UnitTypeId.Amperes));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.Import, "Rating", RevitParameters.ELECTRICAL_NW_CB_RATING_C, UnitTypeId.Amperes));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "RCDType", RevitParameters.ELECTRICAL_NW_RCD_TYPE_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "RCDClass", RevitParameters.ELECTRICAL_NW_RCD_CLASS_C));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "RCDValue", RevitParameters.ELECTRICAL_NW_RCD_VALUE_C, UnitTypeId.Milliamperes));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "BreakingCapacity", RevitParameters.ELECTRICAL_NW_BREAKING_CAPACITY_C, UnitTypeId.Kiloamperes));
            parameters.Add(new ElecNWParamConfigItem(BuiltInCategory.OST_ElectricalCircuit, ElecNWParamGroup.Protection, ElecNWParamOperation.All, "ProtectiveDeviceDescription", RevitParameters.ELECTRICAL_NW_CB_DESCRIPTION_C));
        }
        /// <summary>
        /// Filters by group and by requested operation, keeping entries whose own operation equals
        /// the request or is All; each filtered call builds a new list in table order. Example:
        /// (Protection, Export) keeps ten of the eleven protection entries and drops only the
        /// import-only Rating, while (Panel, Import) keeps the three short-circuit entries.
        /// </summary>
        public List<ElecNWParamConfigItem> ParameterItems(ElecNWParamGroup group, ElecNWParamOperation operation) {
            // The two filtered branches differ only in which single operation they accept next to
            // All.
            if (operation == ElecNWParamOperation.Export) {
                return parameters
                    .Where(p => p.ParamGroup == group && (p.Operation == ElecNWParamOperation.Export || p.Operation == ElecNWParamOperation.All))
                    .ToList();
            } else if (operation == ElecNWParamOperation.Import) {
                return parameters
                    .Where(p => p.ParamGroup == group && (p.Operation == ElecNWParamOperation.Import || p.Operation == ElecNWParamOperation.All))
                    .ToList();
            }
            else
                return parameters;
        }

        /// <summary>
        /// Maps a unit identifier to a short label by checking the nine units used in the table one
        /// after another and returning on the first match. Example: SquareMillimeters gives "mm2"
        /// and KilovoltAmperes gives "kVA". Being static, it needs no instance and can label any
        /// unit id.
        /// </summary>
        public static string UnitAsString(ForgeTypeId fid)
        {
            if (fid == UnitTypeId.Volts) return "V";
            if (fid == UnitTypeId.Amperes) return "A";
            if (fid == UnitTypeId.Milliamperes) return "mA";
            if (fid == UnitTypeId.Kiloamperes) return "kA";
            if (fid == UnitTypeId.Watts) return "W";
            if (fid == UnitTypeId.Millimeters) return "mm";
            if (fid == UnitTypeId.SquareMillimeters) return "mm2";
            if (fid == UnitTypeId.Percentage) return "%";
            if (fid == UnitTypeId.KilovoltAmperes) return "kVA";
            // Reached for any unit not matched above, so callers get an empty label rather than an
            // exception.
            return string.Empty;
        }

        /// <summary>
        /// The first read creates the object, which runs InitParameters, and stores it. Every later
        /// read returns that stored object, so the table is built only once while the field stays
        /// set.
        /// </summary>
        public static ElecNWParamConfig Instance
        {
            get
            {
                if (instance == null)
                    instance = new ElecNWParamConfig();
                return instance;
            }
        }
    }
}
