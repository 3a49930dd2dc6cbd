// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.ElectricalEquipment, written from the add-ins' calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Electrical
{
    public class ElectricalEquipment : MEPModel
    {
        internal ElectricalEquipment() { }
    }
}
