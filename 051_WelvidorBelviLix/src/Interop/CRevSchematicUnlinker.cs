// BelviLix element and calculation layer (Welvidor.BelviLix): removes the links between schematic symbols and model elements.
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevSchematicUnlinker
    {
        private readonly UIDocument m_uiDocument;

        public CRevSchematicUnlinker(UIDocument uiDocument)
        {
            m_uiDocument = uiDocument;
        }

        /// <summary>
        /// Unlinks each element and its pair, in one transaction; an element that had no link is
        /// reported as failed.
        /// </summary>
        public CRevOperationResult unlinkElements(List<Element> elements)
        {
            var result = new CRevOperationResult { totalOperationCount = elements.Count };
            using (var transaction = new Transaction(m_uiDocument.Document, "Unlink"))
            {
                transaction.Start();
                foreach (var element in elements)
                {
                    if (element != null && element.IsValidObject && CRevSchematicUtils.unlink(element, true))
                        result.addResultMessage("Link removed.", 0, CRevResultMessage.ResultType.Success, element);
                    else
                        result.addResultMessage("The element has no link.", 0, CRevResultMessage.ResultType.Failure, element);
                }
                transaction.Commit();
            }
            return result;
        }
    }
}
