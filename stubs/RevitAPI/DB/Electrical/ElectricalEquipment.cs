// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.ElectricalEquipment, written from the add-ins' calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Electrical
{
    public class ElectricalEquipment : MEPModel
    {
        internal ElectricalEquipment() { }
        /// <summary>The distribution system type that the equipment's parameter names.</summary>
        public DistributionSysType DistributionSystem
        {
            get => owner?.Document?.GetElement(owner.get_Parameter(BuiltInParameter.RBS_FAMILY_CONTENT_DISTRIBUTION_SYSTEM)?.AsElementId() ?? ElementId.InvalidElementId) as DistributionSysType;
            set => owner.EnsureParameter(BuiltInParameter.RBS_FAMILY_CONTENT_DISTRIBUTION_SYSTEM, StorageType.ElementId).Set(value?.Id ?? ElementId.InvalidElementId);
        }
    }
}
