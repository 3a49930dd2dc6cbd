// BelviLix element and calculation layer (Welvidor.BelviLix): a duct type, offered by the duct connection tool.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevDuctType : CRevCurveType
    {
        public CRevDuctType(MEPCurveType curveType) : base(curveType)
        {
        }
    }
}
