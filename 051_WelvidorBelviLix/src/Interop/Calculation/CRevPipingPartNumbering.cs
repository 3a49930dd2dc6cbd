// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): the pipe networks of the elements given for part numbering.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevPipingPartNumbering : CRevPartNumberingNetworks
    {
        public CRevPipingPartNumbering(List<Element> elements) : base(elements, Domain.DomainPiping)
        {
        }
    }
}
