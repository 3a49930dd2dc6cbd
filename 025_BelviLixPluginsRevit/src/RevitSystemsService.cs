using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using BelviLix.Plugins.Revit.Fluid;
using MagiDefines;

namespace BelviLix.Plugins.Revit
{
    /// <summary>
    /// The duct and pipe systems of a document as project systems of the plug-ins, and the Revit
    /// systems that product connectors are joined to.
    /// </summary>
    public class RevitSystemsService
    {
        /// <summary>Supply air systems as supply systems, return and exhaust air systems as extract systems.</summary>
        public static List<BelviLixProjectSystem> GetVentilationSystems(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(MechanicalSystem)).Cast<MechanicalSystem>()
                .Select(system => new BelviLixProjectSystem
                {
                    ID = system.UniqueId,
                    Name = system.Name,
                    SystemTypeID = system.SystemType == DuctSystemType.SupplyAir ? EWA_SystemType.ewa_systype_suppair : EWA_SystemType.ewa_systype_exhair
                }).ToList();
        }

        /// <summary>
        /// Hydronic supply and return systems; with fluid data, each carries the specific heat
        /// capacity of its fluid at the system's fluid temperature.
        /// </summary>
        public static List<BelviLixProjectSystem> GetHeatingAndCoolingSystems(Document doc, bool withFluidData = true)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(PipingSystem)).Cast<PipingSystem>()
                .Where(system => system.SystemType == PipeSystemType.SupplyHydronic || system.SystemType == PipeSystemType.ReturnHydronic)
                .Select(system => ToProjectSystem(system, withFluidData)).ToList();
        }

        /// <summary>
        /// The ventilation systems, then the heating and cooling systems, of the document in view;
        /// with an instance, only those its connectors are joined to.
        /// </summary>
        public static List<BelviLixProjectSystem> GetVentilationAndHeatingAndCoolingSystems(Autodesk.Revit.UI.UIDocument uiDoc, Instance instance)
        {
            var systems = GetVentilationSystems(uiDoc.Document).Concat(GetHeatingAndCoolingSystems(uiDoc.Document)).ToList();
            if (!(instance is FamilyInstance familyInstance) || familyInstance.MEPModel?.ConnectorManager == null)
                return systems;
            var joined = familyInstance.MEPModel.ConnectorManager.Connectors.Cast<Connector>()
                .Where(c => c.MEPSystem != null).Select(c => c.MEPSystem.UniqueId).ToList();
            return systems.Where(s => joined.Contains(s.ID)).ToList();
        }

        /// <summary>The hydronic system with the unique id as a project system, or null.</summary>
        public static BelviLixProjectSystem GetPipingSystem(Document doc, string uniqueId)
        {
            return doc.GetElement(uniqueId) is PipingSystem system ? ToProjectSystem(system, false) : null;
        }

        private static BelviLixProjectSystem ToProjectSystem(PipingSystem system, bool withFluidData)
        {
            var projectSystem = new BelviLixProjectSystem
            {
                ID = system.UniqueId,
                Name = system.Name,
                SystemTypeID = system.SystemType == PipeSystemType.SupplyHydronic ? EWA_SystemType.SUPPLY_SYSTEM : EWA_SystemType.RETURN_SYSTEM
            };
            if (withFluidData && system.GetSystemType() is PipingSystemType type)
            {
                projectSystem.Temp1 = UnitUtils.ConvertFromInternalUnits(type.FluidTemperature, UnitTypeId.Celsius);
                projectSystem.SpecificHeatCapacity = FluidTypeHeatCapacityUtils.ReadFluidSpecificHeatCapacity(system.Document.GetElement(type.FluidType) as FluidType, projectSystem.Temp1);
            }
            return projectSystem;
        }

        public MEPSystem GetMepSystemWithUniqueId(Document doc, string uniqueId) => doc.GetElement(uniqueId) as MEPSystem;

        public MechanicalSystem GetMechanicalSystemWithUniqueId(Document doc, string uniqueId) => doc.GetElement(uniqueId) as MechanicalSystem;
    }
}
