/*
 * Gives Revit elements a typed get and set surface over their parameters, keyed by parameter name,
 * by a shared-parameter id (CSharedParamId) or by a BuiltInParameter. Most element accessors build
 * a fresh CElementParameters around the element and hand back its bool outcome, as a setter's
 * return value or a getter's out status, so no state is kept between calls. Setters and getters
 * for flows, pressures, powers and lengths fill in a default unit when the caller passes null.
 * They then go through generic helpers whose type argument picks which id overload of
 * CElementParameters is called. Category checks choose between shared and built-in parameters for
 * air flow, and choose the built-in size parameter for ducts, pipes, conduits and cable trays. A
 * separate path writes family parameters from text through FamilyManager, and two helpers add
 * family parameters and find shared-parameter definitions by GUID.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using System;
using System.Globalization;
using System.Linq;
using Welvidor.RevitAPI.Unit.ForgeSupport;

namespace BelviLix.Plugins.Revit
{

    public static class ParameterExtensions
    {
        /// <summary>
        /// Finds the parameter by name through a new CElementParameters for the element and returns
        /// setValue's result. The unit is handed on unchanged, and no default is filled in here,
        /// unlike the typed setters further down.
        /// </summary>
        public static bool SetNamedParameter(this Element element, string name, double value, ForgeTypeId unit)
        {
            return SetParameterValue(element, name, value, unit);
        }

        /// <summary>
        /// Writes text into a family parameter and picks the conversion by the parameter's storage
        /// type: doubles are parsed and converted to Revit internal units, integers are parsed, and
        /// anything else is stored as text. FamilyManager.Set acts on the family manager's current
        /// type and changes the document, so the caller needs an open transaction in
        /// familyDocument.
        /// </summary>
        public static void SetFamilyParameterValue(FamilyParameter parameter, string value, Document familyDocument)
        {
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    double paramValue;
                    // Like the integer case, text that does not parse leaves the parameter
                    // unchanged. A leading sign and a decimal point are taken; thousands separators
                    // and exponents are not, so "1e3" leaves it unchanged too. The invariant culture
                    // means "2.5" parses and "2,5" does not.
                    if (!double.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out paramValue))
                        break;
                    // The unit comes from the parameter itself, so the text is read in that unit.
                    // For example, if it reports millimetres, "100" becomes 100 / 304.8 ≈ 0.328
                    // internal feet before Set.
                    ForgeTypeId paramUnitId = RevitUtils.GetFamilyParameterUnitType(parameter);
                    paramValue = UnitUtils.ConvertToInternalUnits(paramValue, paramUnitId);
                    familyDocument.FamilyManager.Set(parameter, paramValue);
                    break;
                // As in the double case, an integer that does not parse leaves the parameter
                // unchanged. Here int.TryParse uses the current culture.
                case StorageType.Integer:
                    if (int.TryParse(value, out int intValue))
                    {
                        familyDocument.FamilyManager.Set(parameter, intValue);
                    }
                    break;
                // The default covers every storage type other than Double and Integer, such as
                // String or ElementId, and passes the text to the string Set overload.
                default:
                    // Replaces the two-character sequence backslash-n with the platform newline,
                    // so the input Line1\nLine2 is stored on two lines. A real newline character
                    // already in the input is left as it is.
                    value = value.Replace("\\n", Environment.NewLine);
                    familyDocument.FamilyManager.Set(parameter, value);
                    break;
            }
        }

        /// <summary>
        /// The int is widened to double, so it takes the same unit-aware setValue path as the
        /// double overload. For example, 25 with millimetres is written as 25.0 with millimetres.
        /// </summary>
        public static bool SetNamedParameter(this Element element, string name, int value, ForgeTypeId unit)
        {
            return SetParameterValue(element, name, value, unit);
        }

        /// <summary>
        /// Without a unit, the int stays an int and goes to the integer setValue overload, so no
        /// unit takes part in the write.
        /// </summary>
        public static bool SetNamedParameter(this Element element, string name, int value)
        {
            return SetParameterValue(element, name, value);
        }

        /// <summary>
        /// Text goes to the string setValue overload by name. No escaping is applied here, unlike
        /// the newline handling in SetFamilyParameterValue.
        /// </summary>
        public static bool SetNamedParameter(this Element element, string name, string value)
        {
            return SetParameterValue(element, name, value);
        }

        /// <summary>
        /// Each private helper builds its own CElementParameters for the element and drops it on
        /// return, so no wrapper outlives a single call.
        /// </summary>
        private static bool SetParameterValue(Element element, string name, double value, ForgeTypeId unit)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            return elementParameters.setValue(name, value, unit);
        }

        private static bool SetParameterValue(Element element, string name, int value, ForgeTypeId unit)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            return elementParameters.setValue(name, (double)value, unit);
        }

        private static bool SetParameterValue(Element element, string name, string value)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            return elementParameters.setValue(name, value);
        }

        private static bool SetParameterValue(Element element, string name, int value)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            return elementParameters.setValue(name, value);
        }

        /// <summary>
        /// The type argument T only selects which setValue overload the boxed parameterId is cast
        /// to. It cannot be inferred, so callers name it, as in
        /// SetParameterValue&lt;CSharedParamId&gt;(...). If parameterId does not hold a T, the cast
        /// throws InvalidCastException.
        /// </summary>
        private static bool SetParameterValue<T>(Element element, object parameterId, double value, ForgeTypeId unit)
        {
            CElementParameters elementParameters = new CElementParameters(element);

            // The check compares the type argument, not the runtime type of parameterId, so the
            // caller must keep the two in agreement.
            if (typeof(T) == typeof(CSharedParamId))
            {
                return elementParameters.setValue((CSharedParamId)parameterId, value, unit);
            }
            if (typeof(T) == typeof(BuiltInParameter))
            {
                return elementParameters.setValue((BuiltInParameter)parameterId, value, unit);
            }

            // Any T other than CSharedParamId or BuiltInParameter skips both branches and reports
            // false without touching the element.
            return false;
        }

        /// <summary>
        /// Uses the same dispatch as the unit-aware helper, but passes the string to the string
        /// setValue overloads with no unit.
        /// </summary>
        private static bool SetParameterValue<T>(Element element, object parameterId, string value)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            if (typeof(T) == typeof(CSharedParamId))
            {
                return elementParameters.setValue((CSharedParamId)parameterId, value);
            }
            if (typeof(T) == typeof(BuiltInParameter))
            {
                return elementParameters.setValue((BuiltInParameter)parameterId, value);
            }

            return false;
        }

        /// <summary>
        /// Double without a unit: the value reaches setValue as given, so callers such as
        /// SetControlValveKv pass a number that this class does not unit-convert.
        /// </summary>
        private static bool SetParameterValue<T>(Element element, object parameterId, double value)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            if (typeof(T) == typeof(CSharedParamId))
            {
                return elementParameters.setValue((CSharedParamId)parameterId, value);
            }
            if (typeof(T) == typeof(BuiltInParameter))
            {
                return elementParameters.setValue((BuiltInParameter)parameterId, value);
            }

            return false;
        }

        /// <summary>
        /// Integer writes keep the int type end to end. SetAdjustmentLock and the valve
        /// configuration and location setters come through here.
        /// </summary>
        private static bool SetParameterValue<T>(Element element, object parameterId, int value)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            if (typeof(T) == typeof(CSharedParamId))
            {
                return elementParameters.setValue((CSharedParamId)parameterId, value);
            }
            if (typeof(T) == typeof(BuiltInParameter))
            {
                return elementParameters.setValue((BuiltInParameter)parameterId, value);
            }

            return false;
        }

        /// <summary>
        /// Boolean writes use the bool setValue overloads under the same dispatch rules as the
        /// other helpers.
        /// </summary>
        private static bool SetParameterValue<T>(Element element, object parameterId, bool value)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            if (typeof(T) == typeof(CSharedParamId))
            {
                return elementParameters.setValue((CSharedParamId)parameterId, value);
            }
            if (typeof(T) == typeof(BuiltInParameter))
            {
                return elementParameters.setValue((BuiltInParameter)parameterId, value);
            }

            return false;
        }

        /// <summary>
        /// Air flow is written to a shared parameter or to the built-in duct flow parameter,
        /// depending on the element. With no unit given, the value is taken as litres per second,
        /// so SetAirFlow(e, 120) writes 120 L/s.
        /// </summary>
        public static bool SetAirFlow(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.LitersPerSecond : unit;
            // Mechanical equipment always targets the shared measured-flow parameter, without
            // first checking that the element has it.
            if (((BuiltInCategory)element.CategoryIdValue()).Equals(BuiltInCategory.OST_MechanicalEquipment))
            {
                return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_MEASURED_FLOW, value, unit);
            }

            // For other categories, the shared parameter wins when present, and only elements
            // without it fall back to RBS_DUCT_FLOW_PARAM. This CElementParameters serves only the
            // existence check; the helper makes another one for the write.
            CElementParameters elementParameters = new CElementParameters(element);
            if (elementParameters.paramExists(CSharedParamId.MC_MEASURED_FLOW))
            {
                return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_MEASURED_FLOW, value, unit);
            }

            return SetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_DUCT_FLOW_PARAM, value, unit);
        }

        /// <summary>
        /// The piping flow setters default to litres per second and write separate shared ids for
        /// cooling and heating.
        /// </summary>
        public static bool SetPipingCoolingFlow(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.LitersPerSecond : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_PIPING_COOLING_FLOW, value, unit);
        }

        public static bool SetPipingHeatingFlow(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.LitersPerSecond : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_PIPING_HEATING_FLOW, value, unit);
        }

        /// <summary>
        /// The power setters default to watts, so SetPipingCoolingPower(e, 1500) writes 1500 W to
        /// the system cooling load parameter.
        /// </summary>
        public static bool SetPipingCoolingPower(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Watts : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_SYSTEM_COOLING_LOAD, value, unit);
        }

        public static bool SetPipingHeatingPower(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Watts : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_SYSTEM_HEATING_LOAD, value, unit);
        }

        /// <summary>
        /// The offset defaults to millimetres, so SetOffset(e, 2700) writes 2700 mm. It uses the
        /// built-in RBS_OFFSET_PARAM rather than a shared id.
        /// </summary>
        public static bool SetOffset(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Millimeters : unit;
            return SetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_OFFSET_PARAM, value, unit);
        }

        /// <summary>
        /// The string setters in this group write built-in parameters by id through the string
        /// dispatch path. No unit applies to them.
        /// </summary>
        public static bool SetDuctFittingLossMethod(this Element element, string value)
        {
            return SetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_DUCT_OTHER_FITTING_LOSS_METHOD_PARAM, value);
        }

        public static bool SetModelUrl(this Element element, string value)
        {
            return SetParameterValue<BuiltInParameter>(element, BuiltInParameter.ALL_MODEL_URL, value);
        }

        public static bool SetModelModel(this Element element, string value)
        {
            return SetParameterValue<BuiltInParameter>(element, BuiltInParameter.ALL_MODEL_MODEL, value);
        }

        public static bool SetModelDescription(this Element element, string value)
        {
            return SetParameterValue<BuiltInParameter>(element, BuiltInParameter.ALL_MODEL_DESCRIPTION, value);
        }

        public static bool SetModelManufacturer(this Element element, string value)
        {
            return SetParameterValue<BuiltInParameter>(element, BuiltInParameter.ALL_MODEL_MANUFACTURER, value);
        }

        /// <summary>
        /// Valve flows default to litres per second and the valve pressure drops below default to
        /// pascals. Primary and secondary sides use separate shared ids.
        /// </summary>
        public static bool SetPrimaryFlow(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.LitersPerSecond : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_VALVE_PRIMARY_FLOW, value, unit);
        }

        public static bool SetSecondaryFlow(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.LitersPerSecond : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_VALVE_SECONDARY_FLOW, value, unit);
        }

        public static bool SetPrimaryPressureDrop(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Pascals : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_VALVE_PRIMARY_PRESSURE_DROP, value, unit);
        }

        public static bool SetSecondaryPressureDrop(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Pascals : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_VALVE_SECONDARY_PRESSURE_DROP, value, unit);
        }

        /// <summary>
        /// Kv has no unit argument, so the number is written as given through the unitless double
        /// path.
        /// </summary>
        public static bool SetControlValveKv(this Element element, double value)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_CONTROL_VALVE_KV, value);
        }

        public static bool SetControlValvePressureDrop(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Pascals : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_CONTROL_VALVE_PRESSURE_DROP, value, unit);
        }

        /// <summary>
        /// Unlike the neighbouring setters, these two return void, so the bool from the helper is
        /// not passed back. Kv is written unitless here as well.
        /// </summary>
        public static void SetAdjustableValveKvForMinPressureDrop(this Element element, double value)
        {
            SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_ADJUSTABLE_VALVE_KV_FROM_CONTROL_VALVE, value);
        }

        public static void SetAdjustableValveKvForMaxPressureDrop(this Element element, double value)
        {
            SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_ADJUSTABLE_VALVE_KV_FROM_ADJUSTABLE_VALVE, value);
        }

        /// <summary>
        /// The minimum pressure drop defaults to kilopascals while the maximum below defaults to
        /// pascals. With unit left null, SetAdjustableValveMinPressureDrop(e, 5) means 5 kPa and
        /// SetAdjustableValveMaxPressureDrop(e, 5) means 5 Pa.
        /// </summary>
        public static bool SetAdjustableValveMinPressureDrop(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Kilopascals : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_CONTROL_VALVE_MIN_PRESSURE_DROP, value, unit);
        }

        public static bool SetAdjustableValveMaxPressureDrop(this Element element, double value, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Pascals : unit;
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_CONTROL_VALVE_MAX_PRESSURE_DROP, value, unit);
        }

        /// <summary>
        /// Configuration and location are written unitless as integers. GetValveConfiguration and
        /// GetControlValveLocation read them back through the integer helper.
        /// </summary>
        public static bool SetValveConfiguration(this Element element, int value)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_VALVE_CONFIGURATION, value);
        }

        public static bool SetControlValveLocation(this Element element, int value)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_CONTROL_VALVE_LOCATION, value);
        }

        /// <summary>
        /// The instance size setters pick the millimetre default inline in the call. Null means
        /// millimetres, and any other unit is used as given.
        /// </summary>
        public static bool SetMcInstanceRadius(this Element element, double value, ForgeTypeId unit = null)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_INSTANCE_RADIUS, value, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static bool SetMcInstanceWidth(this Element element, double value, ForgeTypeId unit = null)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_INSTANCE_WIDTH, value, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static bool SetMcInstanceHeight(this Element element, double value, ForgeTypeId unit = null)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_INSTANCE_HEIGHT, value, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// The text is written to the shared object-variable parameter through the string dispatch
        /// path, with no conversion.
        /// </summary>
        public static bool SetMcInstanceObjectVariable1(this Element element, string value)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_INSTANCE_OBJECTVARIABLE_1, value);
        }

        /// <summary>
        /// The flag is stored as an integer, 1 for true and 0 for false, through the int path
        /// rather than the bool helper. A reader therefore sees an int, not a bool.
        /// </summary>
        public static bool SetAdjustmentLock(this Element element, bool value)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_INSTANCE_ADJUSTMENT_LOCK, value ? 1 : 0);
        }

        /// <summary>
        /// Both values are written through the unitless double path, so no unit is named for the
        /// write.
        /// </summary>
        public static bool SetMcVentilationPressureDop(this Element element, double value)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_VENTILATION_PRESSURE_DROP, value);
        }

        public static bool SetMcActualFlow(this Element element, double value)
        {
            return SetParameterValue<CSharedParamId>(element, CSharedParamId.MC_ACTUAL_FLOW, value);
        }

        /// <summary>
        /// Reads a double through the unit-aware tryGetValue overload that T selects, handing on
        /// the requested unit. status carries tryGetValue's result. When it is false, the returned
        /// number is whatever tryGetValue left in its out argument, so callers should check status
        /// before using it.
        /// </summary>
        private static double GetParameterValue<T>(Element element, object parameterId, out bool status, ForgeTypeId unit)
        {
            CElementParameters elementParameters = new CElementParameters(element);

            // Both outputs start at false and 0, so a T that matches neither branch returns 0 with
            // status false.
            status = false;
            double paramValue = 0;
            if (typeof(T) == typeof(CSharedParamId))
            {
                status = elementParameters.tryGetValue((CSharedParamId)parameterId, out paramValue, unit);
            }
            if (typeof(T) == typeof(BuiltInParameter))
            {
                status = elementParameters.tryGetValue((BuiltInParameter)parameterId, out paramValue, unit);
            }

            return paramValue;
        }

        /// <summary>
        /// Unitless counterpart of the reader above, used for values such as Kv that take no unit
        /// argument.
        /// </summary>
        private static double GetParameterValue<T>(Element element, object parameterId, out bool status)
        {
            CElementParameters elementParameters = new CElementParameters(element);

            status = false;
            double paramValue = 0;
            if (typeof(T) == typeof(CSharedParamId))
            {
                status = elementParameters.tryGetValue((CSharedParamId)parameterId, out paramValue);
            }
            if (typeof(T) == typeof(BuiltInParameter))
            {
                status = elementParameters.tryGetValue((BuiltInParameter)parameterId, out paramValue);
            }

            return paramValue;
        }

        /// <summary>
        /// String reads start from an empty string, so an unsupported T gives the caller an empty
        /// string rather than null, with status false.
        /// </summary>
        private static string GetParameterStringValue<T>(Element element, object parameterId, out bool status)
        {
            CElementParameters elementParameters = new CElementParameters(element);

            status = false;
            string paramValue = string.Empty;
            if (typeof(T) == typeof(CSharedParamId))
            {
                status = elementParameters.tryGetValue((CSharedParamId)parameterId, out paramValue);
            }
            if (typeof(T) == typeof(BuiltInParameter))
            {
                status = elementParameters.tryGetValue((BuiltInParameter)parameterId, out paramValue);
            }

            return paramValue;
        }

        /// <summary>
        /// Integer reads for int-valued shared or built-in parameters, with the same starting
        /// values of 0 and false.
        /// </summary>
        private static int GetParameterIntValue<T>(Element element, object parameterId, out bool status)
        {
            CElementParameters elementParameters = new CElementParameters(element);

            status = false;
            int paramValue = 0;
            if (typeof(T) == typeof(CSharedParamId))
            {
                status = elementParameters.tryGetValue((CSharedParamId)parameterId, out paramValue);
            }
            if (typeof(T) == typeof(BuiltInParameter))
            {
                status = elementParameters.tryGetValue((BuiltInParameter)parameterId, out paramValue);
            }

            return paramValue;
        }

        /// <summary>
        /// The two GetNamedParameter overloads differ in return type: double with a unit, and int
        /// without one. Which one runs is decided by whether a unit argument is passed.
        /// </summary>
        public static double GetNamedParameter(this Element element, string name, out bool status, ForgeTypeId unit)
        {
            return GetParameterValue(element, name, out status, unit);
        }

        public static int GetNamedParameter(this Element element, string name, out bool status)
        {
            return GetParameterValue(element, name, out status);
        }

        /// <summary>
        /// Returns the named parameter as text, with status set to tryGetValue's result.
        /// </summary>
        public static string GetNamedStringParameter(this Element element, string name, out bool status)
        {
            return GetParameterStringValue(element, name, out status);
        }

        /// <summary>
        /// Overload resolution picks these name-based helpers over the generic ones. The generic
        /// versions need an explicit type argument, and the public wrappers do not give one.
        /// </summary>
        private static double GetParameterValue(Element element, string name, out bool status, ForgeTypeId unit)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            double paramValue = 0;
            status = elementParameters.tryGetValue(name, out paramValue, unit);
            return paramValue;
        }

        private static int GetParameterValue(Element element, string name, out bool status)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            int paramValue = 0;
            status = elementParameters.tryGetValue(name, out paramValue);
            return paramValue;
        }

        private static string GetParameterStringValue(Element element, string name, out bool status)
        {
            CElementParameters elementParameters = new CElementParameters(element);
            string paramValue = string.Empty;
            status = elementParameters.tryGetValue(name, out paramValue);
            return paramValue;
        }

        /// <summary>
        /// Mechanical equipment and duct accessories are read from the shared measured-flow
        /// parameter through GetMcAirFlow, and every other category reads RBS_DUCT_FLOW_PARAM. No
        /// existence check is made here, unlike in SetAirFlow, so other categories read the
        /// built-in parameter even when they carry the shared one.
        /// </summary>
        public static double GetAirFlow(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.LitersPerSecond : unit;
            // The category id is cast to BuiltInCategory and compared with two values. Any other
            // category matches neither and falls through to the built-in read.
            BuiltInCategory catId = (BuiltInCategory)element.CategoryIdValue();

            if (catId.Equals(BuiltInCategory.OST_MechanicalEquipment) ||
                catId.Equals(BuiltInCategory.OST_DuctAccessory))
                return GetMcAirFlow(element, out status, unit);

            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_DUCT_FLOW_PARAM, out status, unit);
        }

        /// <summary>
        /// Always reads the shared measured-flow id, whatever the category, in litres per second by
        /// default.
        /// </summary>
        public static double GetMcAirFlow(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.LitersPerSecond : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_MEASURED_FLOW, out status, unit);
        }

        /// <summary>
        /// Offset and elevation default to millimetres. Offset reads RBS_OFFSET_PARAM and elevation
        /// reads INSTANCE_ELEVATION_PARAM, both built-in.
        /// </summary>
        public static double GetOffset(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Millimeters : unit;
            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_OFFSET_PARAM, out status, unit);
        }

        public static double GetElevation(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.INSTANCE_ELEVATION_PARAM, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// Power getters default to watts. Cooling reads MC_SYSTEM_COOLING_LOAD, the same id
        /// SetPipingCoolingPower writes.
        /// </summary>
        public static double GetMcCoolingPower(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Watts : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_SYSTEM_COOLING_LOAD, out status, unit);
        }

        public static double GetMcHeatingPower(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Watts : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_HEATING_POWER, out status, unit);
        }

        /// <summary>
        /// Pressure getters default to pascals. Each reads exactly one parameter, with no fallback
        /// between the built-in static pressure and the shared total pressure readers below.
        /// </summary>
        public static double GetMcDuctingTotalPressureDrop(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Pascals : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_DUCTING_TOTAL_PRESSURE, out status, unit);
        }

        public static double GetPipingTotalPressure(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_PIPE_STATIC_PRESSURE_PARAM, out status, unit == null ? UnitTypeId.Pascals : unit);
        }

        public static double GetMcPipingTotalPressure(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_PIPING_TOTAL_PRESSURE, out status, unit == null ? UnitTypeId.Pascals : unit);
        }

        public static double GetMcWaterTotalPressure(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_WATER_TOTAL_PRESSURE_SINGLEVALUE, out status, unit == null ? UnitTypeId.Pascals : unit);
        }

        /// <summary>
        /// These default to millimetres and read shared size parameters, not the built-in curve
        /// sizes that GetMepWidth and GetMepHeight use.
        /// </summary>
        public static double GetMcWidth(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_WIDTH, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static double GetMcHeight(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_HEIGHT, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static double GetMcLength(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_LENGTH, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// Reads the built-in pipe flow in litres per second unless another unit is given.
        /// GetMcPipingFlow reads the shared heating-flow id instead.
        /// </summary>
        public static double GetPipingFlow(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_PIPE_FLOW_PARAM, out status, unit == null ? UnitTypeId.LitersPerSecond : unit);
        }

        /// <summary>
        /// Reads RBS_CURVE_DIAMETER_PARAM whatever the category, whereas GetMepDiameter picks the
        /// parameter by category.
        /// </summary>
        public static double GetConnnectionDiameter(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static double GetConnectionWith(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_CURVE_WIDTH_PARAM, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static double GetConnectionHeight(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static double GetMcPipingFlow(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_PIPING_HEATING_FLOW, out status, unit == null ? UnitTypeId.LitersPerSecond : unit);
        }

        /// <summary>
        /// The valve getters use the same default units as the matching setters: flows in L/s and
        /// pressures in Pa.
        /// </summary>
        public static double GetPrimaryFlow(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.LitersPerSecond : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_VALVE_PRIMARY_FLOW, out status, unit);
        }

        public static double GetSecondaryFlow(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.LitersPerSecond : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_VALVE_SECONDARY_FLOW, out status, unit);
        }

        public static double GetPrimaryDrivingPressure(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Pascals : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_PRIMARY_DRIVING_PRESSURE, out status, unit);
        }

        public static double GetSecondaryPressureDrop(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Pascals : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_VALVE_SECONDARY_PRESSURE_DROP, out status, unit);
        }

        public static double GetGivenTemperatureDifference(this Element element, out bool status, ForgeTypeId unit = null)
        {
            // The default unit is a Celsius interval: a difference takes no 273.15 offset.
            unit = unit == null ? UnitTypeId.CelsiusInterval : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_GIVEN_TEMPERATURE_DIFFERENCEe, out status, unit);
        }

        public static double GetControlValvePressureDrop(this Element element, out bool status, ForgeTypeId unit = null)
        {
            unit = unit == null ? UnitTypeId.Pascals : unit;
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_CONTROL_VALVE_PRESSURE_DROP, out status, unit);
        }

        /// <summary>
        /// Read unitless, matching SetControlValveKv, which writes the value without a unit.
        /// </summary>
        public static double GetControlValveKv(this Element element, out bool status)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_CONTROL_VALVE_KV, out status);
        }

        /// <summary>
        /// Read as ints through the integer helper, so the returned value is 0 when status is false
        /// for an unsupported T.
        /// </summary>
        public static int GetValveConfiguration(this Element element, out bool status)
        {
            return GetParameterIntValue<CSharedParamId>(element, CSharedParamId.MC_VALVE_CONFIGURATION, out status);
        }

        public static int GetControlValveLocation(this Element element, out bool status)
        {
            return GetParameterIntValue<CSharedParamId>(element, CSharedParamId.MC_CONTROL_VALVE_LOCATION, out status);
        }

        /// <summary>
        /// Sizing and sprinkler design flows are shared parameters and default to litres per
        /// second.
        /// </summary>
        public static double GetWaterSizingFlow(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_WATER_SIZING_FLOW, out status, unit == null ? UnitTypeId.LitersPerSecond : unit);
        }

        public static double GetMcSprinklerFlow(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_SPRINKLER_DESIGN_FLOW, out status, unit == null ? UnitTypeId.LitersPerSecond : unit);
        }

        /// <summary>
        /// The model text fields come from built-in parameters through the string dispatch path,
        /// with no unit.
        /// </summary>
        public static string GetModelManufacturer(this Element element, out bool status)
        {
            return GetParameterStringValue<BuiltInParameter>(element, BuiltInParameter.ALL_MODEL_MANUFACTURER, out status);
        }

        public static string GetModelUrl(this Element element, out bool status)
        {
            return GetParameterStringValue<BuiltInParameter>(element, BuiltInParameter.ALL_MODEL_URL, out status);
        }

        public static string GetModelDescription(this Element element, out bool status)
        {
            return GetParameterStringValue<BuiltInParameter>(element, BuiltInParameter.ALL_MODEL_DESCRIPTION, out status);
        }

        /// <summary>
        /// Bypasses CElementParameters and reads the built-in parameter through the Revit API.
        /// status is true whenever the parameter exists, even if AsValueString yields null or an
        /// empty string. The result is null when the parameter is absent.
        /// </summary>
        public static string GetDuctSystemType(this Element element, out bool status)
        {
            var parameter = element.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);
            status = parameter != null;
            return parameter?.AsValueString();
        }

        public static string GetSoundLevelByOctaveBand(this Element element, out bool status)
        {
            return GetParameterStringValue<CSharedParamId>(element, CSharedParamId.MC_SOUNDLEVEL_BY_OCTAVE_BAND, out status);
        }

        /// <summary>
        /// The shared instance sizes default to millimetres. Width and height read the same ids
        /// that SetMcInstanceWidth and SetMcInstanceHeight write.
        /// </summary>
        public static double GetMcInstanceLength(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_INSTANCE_LENGTH, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static double GetMcInstanceWidth(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_INSTANCE_WIDTH, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static double GetMcInstanceHeight(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_INSTANCE_HEIGHT, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static double GetMcInstanceDiameter(this Element element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<CSharedParamId>(element, CSharedParamId.MC_INSTANCE_DIAMETER, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// Picks the built-in diameter parameter by category: ducts and flex ducts use the curve
        /// diameter, pipes and flex pipes the pipe diameter, and conduits the conduit diameter. A
        /// cable tray or any other category returns 0 with status false without reading anything.
        /// </summary>
        public static double GetMepDiameter(this Element element, out bool status, ForgeTypeId unit = null)
        {
            // status is set before the switch so that the early return in the default case reports
            // failure.
            status = false;
            BuiltInParameter parameterId;
            switch ((BuiltInCategory)element.CategoryIdValue())
            {
                case BuiltInCategory.OST_FlexDuctCurves:
                case BuiltInCategory.OST_DuctCurves:
                    parameterId = BuiltInParameter.RBS_CURVE_DIAMETER_PARAM;
                    break;
                case BuiltInCategory.OST_PipeCurves:
                case BuiltInCategory.OST_FlexPipeCurves:
                    parameterId = BuiltInParameter.RBS_PIPE_DIAMETER_PARAM;
                    break;
                case BuiltInCategory.OST_Conduit:
                    parameterId = BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM;
                    break;
                default:
                    return 0;
            }

            return GetParameterValue<BuiltInParameter>(element, parameterId, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// Only pipes and flex pipes have an inner diameter here. Every other category gets 0 and
        /// false.
        /// </summary>
        public static double GetMepInnerDiameter(this Element element, out bool status, ForgeTypeId unit = null)
        {
            status = false;
            BuiltInParameter parameterId;
            switch ((BuiltInCategory)element.CategoryIdValue())
            {
                case BuiltInCategory.OST_PipeCurves:
                case BuiltInCategory.OST_FlexPipeCurves:
                    parameterId = BuiltInParameter.RBS_PIPE_INNER_DIAM_PARAM;
                    break;
                default:
                    return 0;
            }

            return GetParameterValue<BuiltInParameter>(element, parameterId, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// Conduits use their conduit diameter parameter, the same one GetMepDiameter uses, while
        /// pipes and flex pipes use the outer-diameter parameter.
        /// </summary>
        public static double GetMepOuterDiameter(this Element element, out bool status, ForgeTypeId unit = null)
        {
            status = false;
            BuiltInParameter parameterId;
            switch ((BuiltInCategory)element.CategoryIdValue())
            {
                case BuiltInCategory.OST_Conduit:
                    parameterId = BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM;
                    break;
                case BuiltInCategory.OST_PipeCurves:
                case BuiltInCategory.OST_FlexPipeCurves:
                    parameterId = BuiltInParameter.RBS_PIPE_OUTER_DIAMETER;
                    break;
                default:
                    return 0;
            }

            return GetParameterValue<BuiltInParameter>(element, parameterId, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// Width is read for cable trays and for ducts and flex ducts. Pipes, conduits and any
        /// other category get 0 and false.
        /// </summary>
        public static double GetMepWidth(this Element element, out bool status, ForgeTypeId unit = null)
        {
            status = false;
            BuiltInParameter parameterId;
            switch ((BuiltInCategory)element.CategoryIdValue())
            {
                case BuiltInCategory.OST_CableTray:
                    parameterId = BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM;
                    break;
                case BuiltInCategory.OST_DuctCurves:
                case BuiltInCategory.OST_FlexDuctCurves:
                    parameterId = BuiltInParameter.RBS_CURVE_WIDTH_PARAM;
                    break;
                default:
                    return 0;
            }

            return GetParameterValue<BuiltInParameter>(element, parameterId, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// Height follows the same category rules as GetMepWidth, with the matching height
        /// parameter for each case.
        /// </summary>
        public static double GetMepHeight(this Element element, out bool status, ForgeTypeId unit = null)
        {
            status = false;
            BuiltInParameter parameterId;
            switch ((BuiltInCategory)element.CategoryIdValue())
            {
                case BuiltInCategory.OST_CableTray:
                    parameterId = BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM;
                    break;
                case BuiltInCategory.OST_DuctCurves:
                case BuiltInCategory.OST_FlexDuctCurves:
                    parameterId = BuiltInParameter.RBS_CURVE_HEIGHT_PARAM;
                    break;
                default:
                    return 0;
            }

            return GetParameterValue<BuiltInParameter>(element, parameterId, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// These material and code strings come from shared parameters through the string dispatch
        /// path, with no unit.
        /// </summary>
        public static string GetMcInsulationMaterialCode(this Element element, out bool status)
        {
            return GetParameterStringValue<CSharedParamId>(element, CSharedParamId.MC_INSULATION_MATERIAL_CODE, out status);
        }

        public static string GetMcCoatingMaterialCode(this Element element, out bool status)
        {
            return GetParameterStringValue<CSharedParamId>(element, CSharedParamId.MC_COATING_MATERIAL_CODE, out status);
        }

        public static string GetMcInsulationNationalCode(this Element element, out bool status)
        {
            return GetParameterStringValue<CSharedParamId>(element, CSharedParamId.MC_NATIONAL_CODE, out status);
        }

        public static string GetMcMaterialCode(this Element element, out bool status)
        {
            return GetParameterStringValue<CSharedParamId>(element, CSharedParamId.MC_MATERIAL_CODE, out status);
        }

        public static string GetMcAutomaticProvision(this Element element, out bool status)
        {
            return GetParameterStringValue<CSharedParamId>(element, CSharedParamId.MC_AUTOMATIC_PROVISION, out status);
        }

        /// <summary>
        /// These extend InsulationLiningBase, which derives from Element, so they can use the same
        /// helper. Duct and pipe insulation read different built-in thickness parameters, in
        /// millimetres by default.
        /// </summary>
        public static double GetDuctInsulationThickness(this InsulationLiningBase element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_DUCT_INSULATION_THICKNESS, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        public static double GetPipeInsulationThickness(this InsulationLiningBase element, out bool status, ForgeTypeId unit = null)
        {
            return GetParameterValue<BuiltInParameter>(element, BuiltInParameter.RBS_PIPE_INSULATION_THICKNESS, out status, unit == null ? UnitTypeId.Millimeters : unit);
        }

        /// <summary>
        /// Reads the structural material id from the type. A failed read, or an id of zero or below
        /// such as the invalid id -1, is turned into an ElementId of 0, so callers can test for 0
        /// alone. status still reports the raw read result, so it can be true while the id returned
        /// is 0.
        /// </summary>
        public static ElementId GetStructuralMaterialElementId(this ElementType elementType, out bool status)
        {
            CElementParameters elementParameters = new CElementParameters(elementType);
            // This starting value is replaced by tryGetValue's out argument, and the fallback
            // returned below is built fresh.
            ElementId resultId = RevitUtils.NewElementId(0);
            status = elementParameters.tryGetValue(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM, out resultId);
            if (!status || resultId.ElementIdValue() <= 0)
            {
                return RevitUtils.NewElementId(0);
            }

            return resultId;
        }

        public static string GetFireRating(this Element element, out bool status)
        {
            return GetParameterStringValue<CSharedParamId>(element, CSharedParamId.MC_FIRE_RATING, out status);
        }

        /// <summary>
        /// Adds a family parameter from string names. FBuiltInParameterGroup.GetId and
        /// FParameterType.GetId resolve paramGroupName and paramType to ids, then
        /// ForgeCalls.FamilyManager_AddParameter adds the parameter as an instance parameter unless
        /// isInstance is false.
        /// </summary>
        public static FamilyParameter AddPluginParameter(this FamilyManager familyManager, string paramName, string paramGroupName, string paramType, bool isInstance = true)
        {
            return ForgeCalls.FamilyManager_AddParameter(familyManager, paramName, FBuiltInParameterGroup.GetId(paramGroupName), FParameterType.GetId(paramType), isInstance);
        }

        /// <summary>
        /// Finds a shared-parameter definition by GUID inside one named group of the definition
        /// file. A null file, a missing group and a group with no match all give null.
        /// </summary>
        public static ExternalDefinition GetParameterDefinition(DefinitionFile defFile, string definitionGuid, string groupName)
        {
            ExternalDefinition result = null;
            // The null-conditional chain lets a missing file or group fall through to an empty
            // loop instead of throwing.
            DefinitionGroup parameterGroup = defFile?.Groups?[groupName];
            foreach (var item in parameterGroup?.Definitions ?? Enumerable.Empty<Definition>())
            {
                ExternalDefinition defItem = item as ExternalDefinition;
                // Guid.ToString() gives the lowercase, hyphenated form without braces, and the
                // comparison is ordinal. definitionGuid must therefore be in exactly that form, or
                // it never matches.
                var d = defItem?.GUID.ToString();
                // The loop does not stop at the first match, so if two definitions in the group
                // share the GUID, the last one is returned.
                if (defItem != null && d == definitionGuid)
                {
                    result = defItem;
                }
            }
            return result;
        }

        /// <summary>
        /// Literal parameter names that can be passed as the name argument of the named getters and
        /// setters.
        /// </summary>
        public const string ParamMcDiameter = "MC_D";
        public const string ParamPartTypeId = "magiPartTypeId";

        /// <summary>
        /// Group name strings that can be given as paramGroupName to AddPluginParameter. What
        /// INVALID resolves to is decided by FBuiltInParameterGroup.GetId.
        /// </summary>
        public const string GroupMechanicalAirflow = "PG_MECHANICAL_AIRFLOW";
        public const string GroupElectrical = "PG_ELECTRICAL";
        public const string GroupText = "PG_TEXT";
        public const string GroupGeneral = "PG_GENERAL";
        public const string GroupInvalid = "INVALID";

        /// <summary>
        /// Type name strings that can be given as paramType to AddPluginParameter, which resolves
        /// them through FParameterType.GetId.
        /// </summary>
        public const string TypeText = "Text";
        public const string TypeHvacPressure = "HVACPressure";
        public const string TypeHvacAirflow = "HVACAirflow";
    }
}
