// BelviLix element and calculation layer (Welvidor.BelviLix): the junctions, insulation and status of a curve, for the routing tool.
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement
    {
        // The shared parameters of the object status and its description, as the status description updater reads them.
        private const CSharedParamId ObjectStatusCode = (CSharedParamId)2516;
        private const CSharedParamId ObjectStatusDescription = (CSharedParamId)2627;

        /// <summary>The object status code of the curve; empty when it has none.</summary>
        public string objectStatus => Value(ObjectStatusCode);

        /// <summary>The description of the curve's object status; empty when it has none.</summary>
        public string objectStatusDescription => Value(ObjectStatusDescription);

        /// <summary>
        /// Insulates the curve with the insulation type of the name at the thickness (internal units), the insulation taking the
        /// object status and its description; false when the curve can't be insulated.
        /// </summary>
        public bool insulate(string insulationTypeName, double thickness, string status, string statusDescription)
        {
            if (!CRevUtil.insulate(element, thickness, insulationTypeName)) return false;
            var insulation = insulationInstance;
            if (insulation != null)
            {
                var parameters = new CElementParameters(insulation);
                if (!string.IsNullOrEmpty(status)) parameters.setValue(ObjectStatusCode, status);
                if (!string.IsNullOrEmpty(statusDescription)) parameters.setValue(ObjectStatusDescription, statusDescription);
            }
            return true;
        }

        /// <summary>A new curve of the type between two points, on the level nearest below them, in the type's first system type.</summary>
        public static CRevCurveElement createNewCurve(Element curveType, XYZ start, XYZ end)
        {
            var systemClass = curveType is DuctType ? typeof(MechanicalSystemType) : curveType is PipeType ? typeof(PipingSystemType) : null;
            var systemTypeId = systemClass == null ? ElementId.InvalidElementId
                : new FilteredElementCollector(curveType.Document).OfClass(systemClass).FirstElementId() ?? ElementId.InvalidElementId;
            return createNewCurve(curveType, null, systemTypeId, start, end);
        }

        /// <summary>Writes the object status code and its description.</summary>
        public void setObjectStatus(string status, string statusDescription)
        {
            Parameters.setValue(ObjectStatusCode, status);
            Parameters.setValue(ObjectStatusDescription, statusDescription ?? string.Empty);
        }

        private string Value(CSharedParamId id)
        {
            string value = string.Empty;
            return Parameters.tryGetValue(id, ref value) ? value ?? string.Empty : string.Empty;
        }
    }
}
