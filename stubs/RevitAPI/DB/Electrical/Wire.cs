// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Electrical.Wire, written from the add-ins' calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Electrical
{
    public class Wire : MEPCurve
    {
        internal Wire() : base(Domain.DomainElectrical) { }
        public WireType WireType { get => Document?.GetElement(typeId) as WireType; set => ChangeTypeId(value.Id); }
    }
}
