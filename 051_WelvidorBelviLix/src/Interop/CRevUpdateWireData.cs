// BelviLix element and calculation layer (Welvidor.BelviLix): writes to each wire the length of its cable.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevUpdateWireData
    {
        private readonly UIDocument uiDocument;

        public CRevUpdateWireData(UIDocument uiDocument)
        {
            this.uiDocument = uiDocument;
        }

        /// <summary>The elements whose wires are updated; with none, or with range 2, every wire of the project.</summary>
        public List<Element> preselectedElementList { get; set; } = new List<Element>();

        public int range { get; set; } = -1;

        public CRevOperationResult operationResult { get; } = new CRevOperationResult();

        /// <summary>Sets each wire's cable length (mm) to the wire's length, in one transaction.</summary>
        public bool doTasks(bool isOwnCommand)
        {
            Document document = uiDocument.Document;
            List<Element> wires = preselectedElementList == null || preselectedElementList.Count == 0 || range == 2
                ? new FilteredElementCollector(document).OfClass(typeof(Wire)).ToList()
                : preselectedElementList.Where(e => e is Wire).Concat(preselectedElementList.SelectMany(CRevWire.wiresAt)).GroupBy(e => e.Id).Select(g => g.First()).ToList();
            using (Transaction transaction = new Transaction(document, "Update wire data"))
            {
                transaction.Start();
                CParamDefs.instance(document.Application).definition(MCWireFields.MCCableLength)?.bindToCategory(document, BuiltInCategory.OST_Wire);
                foreach (Element wire in wires)
                {
                    double length = 0;
                    if (!CElementParameters.tryGetValue(wire, BuiltInParameter.CURVE_ELEM_LENGTH, ref length, UnitTypeId.Millimeters)
                        || !CElementParameters.setValue(wire, MCWireFields.MCCableLength, length, UnitTypeId.Millimeters))
                        operationResult.addResultMessage("Wire data could not be updated", -1, CRevResultMessage.ResultType.WARNING, wire);
                }
                transaction.Commit();
            }
            return operationResult.isOverallSuccess;
        }
    }
}
