using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public abstract partial class CExtShowHideNodeNumber
    {
        /// <summary>The yes/no parameter of a network element that shows its node number.</summary>
        protected const string NodeNumberVisibleParam = "Show Node Number";

        /// <summary>The elements selected before the command, else every element of the active view.</summary>
        protected override List<Element> fetchElements()
        {
            ICollection<ElementId> ids = m_uiDocument.Selection.GetElementIds();
            if (ids.Count != 0)
            {
                return ids.Select(id => m_document.GetElement(id)).Where(e => e != null).ToList();
            }
            return new FilteredElementCollector(m_document, m_document.ActiveView.Id).WhereElementIsNotElementType().ToList();
        }

        /// <summary>Updates each element in one transaction named after the command, counting those changed.</summary>
        protected override void updateElements(List<Element> elementList)
        {
            using (Transaction transaction = new Transaction(m_document, transactionName()))
            {
                transaction.Start();
                foreach (Element element in elementList)
                {
                    if (updateElement(element))
                    {
                        m_updatedCount++;
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>Sets the node number parameter of the element where it has one that can be set.</summary>
        protected static bool setNodeNumberVisible(Element elem, bool visible)
        {
            Parameter parameter = elem.LookupParameter(NodeNumberVisibleParam);
            if (parameter == null || parameter.IsReadOnly)
            {
                return false;
            }
            return parameter.Set(visible ? 1 : 0);
        }
    }

    public partial class CExtShowNodeNumber
    {
        protected override bool updateElement(Element elem) => setNodeNumberVisible(elem, true);
    }

    public partial class CExtHideNodeNumber
    {
        protected override bool updateElement(Element elem) => setNodeNumberVisible(elem, false);
    }
}
