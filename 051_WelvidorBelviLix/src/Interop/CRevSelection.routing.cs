// BelviLix element and calculation layer (Welvidor.BelviLix): picking the start of a pipe or duct network or branch.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MagiQpdSrv;

namespace Welvidor.BelviLix
{
    public partial class CRevSelection
    {
        /// <summary>An element of a pipe network (one with a piping connector) that passes the filter; null for any other element.</summary>
        public Element selectPipeNetwork(bool usePreSelection) => NetworkElement(selectElement(usePreSelection), Domain.DomainPiping);

        /// <summary>An element of a pipe or duct network that passes the filter; null for any other element.</summary>
        public Element selectPipeOrDuctNetwork(bool usePreSelection)
        {
            var element = selectElement(usePreSelection);
            return NetworkElement(element, Domain.DomainPiping) ?? NetworkElement(element, Domain.DomainHvac);
        }

        /// <summary>
        /// The elements the branch starts from: those selected beforehand, else those the user picks, that belong to the
        /// discipline's network (ducts for DTDUCT, pipes for DTPIPE, either for any other); null when the user presses ESC.
        /// </summary>
        public List<Element> pickBranchDuctOrPipe(disciplineId discipline)
        {
            var domains = discipline == disciplineId.DTDUCT ? new[] { Domain.DomainHvac }
                : discipline == disciplineId.DTPIPE ? new[] { Domain.DomainPiping }
                : new[] { Domain.DomainHvac, Domain.DomainPiping };
            return selectElements(true)?.Where(e => domains.Any(d => NetworkElement(e, d) != null)).ToList();
        }

        private static Element NetworkElement(Element element, Domain domain)
            => element != null && new CRevElement(element).endConnectors.Any(c => c.connector.Domain == domain) ? element : null;
    }
}
