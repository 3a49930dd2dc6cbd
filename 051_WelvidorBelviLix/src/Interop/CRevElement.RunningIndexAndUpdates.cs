// BelviLix element and calculation layer (Welvidor.BelviLix): an element's running indexes, discipline, and the parameters the updaters keep current (surface area, elevation, system code).
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevElement : IDisposable
    {
        /// <summary>The text parameter that holds an element's running indexes, one per numbering scheme, separated by ';' (empty: not set).</summary>
        public const string RunningIndexParameter = "RunningIndex";

        private string[] runningIndexes => (element.LookupParameter(RunningIndexParameter)?.AsString() ?? "").Split(new[] { ';' }, StringSplitOptions.None);

        /// <summary>How many running indexes the element has room for (0 without the parameter or a value).</summary>
        public int riAmount
        {
            get
            {
                var text = element.LookupParameter(RunningIndexParameter)?.AsString();
                return string.IsNullOrEmpty(text) ? 0 : runningIndexes.Length;
            }
        }

        /// <summary>Whether the running index i (1-based) is set.</summary>
        public bool riHasValue(int i) => i >= 1 && i <= riAmount && int.TryParse(runningIndexes[i - 1], out _);

        /// <summary>The running index i (1-based); 0 when it is not set.</summary>
        public int riGetValue(int i) => riHasValue(i) ? int.Parse(runningIndexes[i - 1]) : 0;

        /// <summary>The discipline the element belongs to, from its category (a pipe's by its system: domestic water or the rest of plumbing).</summary>
        public mrvDiscipline.disciplineId defaultDiscipline()
        {
            if (isDuctPart() || Is(BuiltInCategory.OST_DuctTerminal, BuiltInCategory.OST_MechanicalEquipment)) return mrvDiscipline.disciplineId.HVAC;
            if (isPipePart() || Is(BuiltInCategory.OST_PlumbingFixtures, BuiltInCategory.OST_Sprinklers))
            {
                var classification = ((element as MEPCurve)?.MEPSystem?.Document?.GetElement((element as MEPCurve).MEPSystem.GetTypeId()) as PipingSystemType)?.SystemClassification;
                return classification == MEPSystemClassification.DomesticColdWater || classification == MEPSystemClassification.DomesticHotWater
                    ? mrvDiscipline.disciplineId.DOMESTIC_WATER : mrvDiscipline.disciplineId.PLUMBING;
            }
            if (isCableTray() || isElectricalPanel() || isElectricalDevice() || isElectricalCircuit() || Is(BuiltInCategory.OST_Conduit)) return mrvDiscipline.disciplineId.ELECTRICAL;
            if (isDataDevice()) return mrvDiscipline.disciplineId.INFORMATION;
            if (Is(BuiltInCategory.OST_SecurityDevices)) return mrvDiscipline.disciplineId.SECURITY;
            if (Is(BuiltInCategory.OST_FireAlarmDevices)) return mrvDiscipline.disciplineId.FIRE_ALARM;
            return mrvDiscipline.disciplineId.discNone;
        }

        /// <summary>Writes a duct's or pipe's outer surface (perimeter times length, m²) to SURFACE_AREA; false for other elements.</summary>
        public bool updateSurfaceAreaParameter()
        {
            if (!(element is MEPCurve curve) || !(curve.Location is LocationCurve location)) return false;
            double perimeter = curve.Diameter > 0 ? Math.PI * curve.Diameter : 2 * (curve.Width + curve.Height);
            double area = UnitUtils.ConvertFromInternalUnits(perimeter, UnitTypeId.Meters) * UnitUtils.ConvertFromInternalUnits(location.Curve.Length, UnitTypeId.Meters);
            return Parameters.setValue(CSharedParamId.SURFACE_AREA, area, UnitTypeId.SquareMeters);
        }

        /// <summary>Writes the element's height above its level, where its point stands now, into its elevation parameter; false for an element without a point or level.</summary>
        public bool updateElevation()
        {
            var point = locationPoint;
            var l = level;
            var parameter = element.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
            return point != null && l != null && parameter != null && !parameter.IsReadOnly && parameter.Set(point.Z - l.ProjectElevation);
        }

        /// <summary>Writes the abbreviation of the element's system type to bsmSystemcode; false when it has no system or the code is unchanged.</summary>
        public bool updateSystemCode()
        {
            var system = (element as MEPCurve)?.MEPSystem ?? MEPModel?.ConnectorManager?.Connectors.Cast<Connector>().Select(c => c.MEPSystem).FirstOrDefault(s => s != null);
            var code = system?.Document?.GetElement(system.GetTypeId())?.get_Parameter(BuiltInParameter.RBS_SYSTEM_ABBREVIATION_PARAM)?.AsString();
            if (code == null) return false;
            var current = element.LookupParameter(CSharedParamId.bsmSystemcode.ToString())?.AsString();
            return current != code && Parameters.setValue(CSharedParamId.bsmSystemcode, code);
        }

        /// <summary>The element wraps a model element; nothing of its own is held.</summary>
        public void Dispose()
        {
        }
    }
}
