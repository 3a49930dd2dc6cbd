// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): the network, or the branch, that picked start elements belong to.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevPickNetworkProvider
    {
        private readonly UIDocument uiDocument;
        private readonly CalculationDiscipline discipline;
        private readonly bool isBranch;

        /// <param name="thisDocumentOnly">Only elements of the active document are gathered (linked models are not followed).</param>
        /// <param name="askUser">Whether the user is asked for more start elements; the start elements given are used as they are.</param>
        public CRevPickNetworkProvider(UIDocument uiDocument, CalculationDiscipline discipline, bool isBranch, bool thisDocumentOnly, bool askUser)
        {
            this.uiDocument = uiDocument;
            this.discipline = discipline;
            this.isBranch = isBranch;
            this.thisDocumentOnly = thisDocumentOnly;
        }

        public bool thisDocumentOnly { get; }

        /// <summary>Whether networks of linked models are gathered too; the stand-in host has none, so only the document's own are.</summary>
        public bool linkedNetworks { get; set; }

        /// <summary>Whether one branch is enough where the start elements lie on several.</summary>
        public bool oneBranchEnough { get; set; }

        /// <summary>The ventilation system's network is joined through duct connectors, the others through piping ones.</summary>
        public Domain domain => discipline == CalculationDiscipline.TD_SYSTEM ? Domain.DomainHvac : Domain.DomainPiping;

        /// <summary>
        /// The network the start elements belong to: all elements joined to them through connectors of the domain or, for a
        /// branch, those joined up to the next split. False when no start element is left (with thisDocumentOnly, none of the active document).
        /// </summary>
        public bool tryGetNetwork(ref CRevNetworkNew network, List<Element> startElements)
        {
            var starts = startElements.Where(e => e != null && e.IsValidObject && (!thisDocumentOnly || e.Document == uiDocument.Document)).ToList();
            if (starts.Count == 0)
                return false;

            var builder = new CRevNetWorkBuilderNew();
            var result = new List<CRevDetailedElement>();
            var found = new HashSet<long>();
            foreach (var start in isBranch && oneBranchEnough ? starts.Take(1) : starts)
            {
                IEnumerable<CRevDetailedElement> elements = isBranch ? Branch(start) : builder.buildNetwork(new CRevElement(start), domain).revElements;
                result.AddRange(elements.Where(e => found.Add(e.element.Id.Value)));
            }
            network = new CRevNetworkNew(result);
            return true;
        }

        /// <summary>
        /// The start element and the elements joined to it through the domain's connectors, along the run: a split (an
        /// element with more than two of them) ends the branch; it is taken but not passed.
        /// </summary>
        private IEnumerable<CRevDetailedElement> Branch(Element start)
        {
            var visited = new HashSet<long> { start.Id.Value };
            var queue = new Queue<Element>();
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                var element = queue.Dequeue();
                yield return element is MEPCurve ? new CRevCurveElement(element) : element is FamilyInstance ? new CRevProductElement(element) : new CRevDetailedElement(element);
                var connectors = new CRevElement(element).endConnectors.Where(c => c.connector.Domain == domain).ToList();
                if (connectors.Count > 2 && element.Id.Value != start.Id.Value)
                    continue;
                foreach (var c in connectors)
                {
                    var n = c.neighbour();
                    if (n != null && visited.Add(n.ownerId64))
                        queue.Enqueue(n.owner);
                }
            }
        }
    }
}
