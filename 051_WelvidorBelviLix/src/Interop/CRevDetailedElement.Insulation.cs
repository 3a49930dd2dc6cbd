// BelviLix element and calculation layer (Welvidor.BelviLix): the insulation on a detailed element.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement
    {
        /// <summary>The duct or pipe insulation on the element; null when it has none.</summary>
        public InsulationLiningBase insulationInstance
            => InsulationLiningBase.GetInsulationIds(element.Document, element.Id).Select(id => element.Document.GetElement(id)).OfType<InsulationLiningBase>()
                .FirstOrDefault(i => i is Autodesk.Revit.DB.Mechanical.DuctInsulation || i is Autodesk.Revit.DB.Plumbing.PipeInsulation);
    }
}
