// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): the duct networks of the elements given for part numbering.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevVentilationPartNumbering : CRevPartNumberingNetworks
    {
        public CRevVentilationPartNumbering(List<Element> elements) : base(elements, Domain.DomainHvac)
        {
        }
    }
}
