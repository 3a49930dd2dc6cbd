/*
 * Abstract base for parameter update commands: subclasses supply fetchElements and updateElements
 * over a List<Element>, and share two integer counters.
 */
namespace Welvidor.BelviLix
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData)]
    public abstract partial class CExtUpdateParameter : CExtBaseCommand
    {
        /// <summary>
        /// Both counters start at zero for each command instance.
        /// </summary>
        protected int m_updatedCount = 0;

        protected int m_notAccessCount = 0;

        protected abstract List<Element> fetchElements();

        protected abstract void updateElements(List<Element> elementList);
    }
}
