using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    using Element = Autodesk.Revit.DB.Element;

    public static class DomesticWaterDeviceExtensions
    {
        public static Element FetchElement(this DomesticWaterDevice dwd, Document doc)
        {
            // An empty unique id falls back to the numeric id, which is never saved and so is zero
            // after loading until UpdateElementData runs.
            return string.IsNullOrEmpty(dwd.ElementUniqueId) ? 
                doc.GetElement(ElemId.Create(dwd.ElementWeakId)) :
                doc.GetElement(dwd.ElementUniqueId);
        }
    }
}
