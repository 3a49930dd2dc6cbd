/*
 * Gathers the MEP elements that an offset change must touch, starting from one element, and sorts
 * them into lists exposed as properties. The constructor does all the collecting at once. It
 * builds a network over HVAC, electrical and cable tray/conduit connections and splits it by
 * whether elements connect through horizontal or non-horizontal connectors. It then adds
 * neighbouring curves and qualifying duct terminals. The fetch steps read and append to shared
 * lists, so their order decides what each step sees, and at the end every list is merged into
 * AllDetailedElements and the Revit elements into AllElements.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;


namespace Welvidor.BelviLix.Features.Common.Utils
{
    public class ChangeSegmentOffsetElements
    {
        /// <summary>
        /// Every list except MovedElements must exist before CollectElements runs, because the
        /// fetch steps append to them; MovedElements is assigned inside CollectElements.
        /// </summary>
        public ChangeSegmentOffsetElements(CRevElement startElement)
        {
            StartElement = startElement;
            CollarChangeableTerminal = new List<CRevDetailedElement>();
            SidewaysCurves = new List<CRevCurveElement>();
            FlexCurves = new List<CRevCurveElement>();
            AllDetailedElements = new List<CRevDetailedElement>();
            AllElements = new List<Element>();
            NonHorizontalElements = new List<CRevDetailedElement>();
            HorizontalElements = new List<CRevDetailedElement>();
            CollectElements();
        }


        public List<CRevDetailedElement> CollarChangeableTerminal { get; private set; }

        public List<CRevCurveElement> SidewaysCurves { get; private set; }

        public List<CRevCurveElement> FlexCurves { get; private set; }

        public List<CRevDetailedElement> AllDetailedElements { get; private set; }

        /// <summary>
        /// Holds the same list object as HorizontalElements, not a copy, so a change through either
        /// property shows in both.
        /// </summary>
        public List<CRevDetailedElement> MovedElements { get; private set; }

        public List<Element> AllElements { get; private set; }

        public CRevElement StartElement { get; private set; }


        public List<CRevDetailedElement> HorizontalElements { get; private set; }

        public List<CRevDetailedElement> NonHorizontalElements { get; private set; }



        private void CollectElements()
        {

            // The rule lists the flex duct and flex pipe curve categories and is flagged inversed
            // before it is added to the builder's filter.
            CRevCategoryFilterRule rule = new CRevCategoryFilterRule();
            rule.addCondition(BuiltInCategory.OST_FlexDuctCurves);
            rule.addCondition(BuiltInCategory.OST_FlexPipeCurves);
            rule.inversed = true;

            List<Domain> domains = new List<Domain>();
            domains.Add(Domain.DomainHvac);
            domains.Add(Domain.DomainElectrical);
            domains.Add(Domain.DomainCableTrayConduit);

            HorizontalPartNetworkBuilder horBuilder = new HorizontalPartNetworkBuilder(StartElement);
            horBuilder.Filter.addRule(rule);

            CRevNetworkNew newtork = horBuilder.BuildNetwork(domains);
            NonHorizontalElements = newtork.elementsByNonHorizontalConnectors();
            HorizontalElements = newtork.elementsByHorizontalConnectors();
            MovedElements = HorizontalElements;
            // Order matters here: the sideways scan reads NonHorizontalElements before
            // FetchNeighbourFlexCurves appends flex curves to it, so those flex curves are never
            // scanned for sideways neighbours.
            FetchCollarChangeableTerminals();
            FetchNeigbourSidewaysCurves();
            FetchNeighbourFlexCurves();

            CollectAllDetailedElements();
            CollectAllElements();
        }

        /// <summary>
        /// Picks duct terminals among the horizontal elements that have a Collar_Length parameter
        /// and no flex curve on any non-piping end neighbour connector; a terminal joined to one
        /// flex curve is left out even if it has other neighbours.
        /// </summary>
        private void FetchCollarChangeableTerminals()
        {
            foreach (CRevDetailedElement terminal in HorizontalElements)
            {
                if (ElemId.GetCategoryValue(terminal.element.Category.Id) == BuiltInCategory.OST_DuctTerminal &&
                    terminal.Parameters.paramExists("Collar_Length"))
                {
                    bool collarConnected = false;

                    foreach (CRevConnector connector in terminal.endNeighbours.connectorsExcludingDomain(Domain.DomainPiping))
                    {
                        CRevElement neighbour = new CRevElement(connector.owner);

                        if (neighbour.isFlexCurve())
                        {
                            collarConnected = true;
                        }
                    }

                    if (!collarConnected)
                    {
                        CollarChangeableTerminal.Add(terminal);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each flex curve found on a non-piping end neighbour of a horizontal element to
        /// FlexCurves, and also to NonHorizontalElements when one of its own end connectors is
        /// non-horizontal. A flex curve reached from two horizontal elements is added twice.
        /// </summary>
        private void FetchNeighbourFlexCurves()
        {
            foreach (CRevDetailedElement startElement in HorizontalElements)
            {
                foreach (CRevConnector endConnector in startElement.endNeighbours.connectorsExcludingDomain(Domain.DomainPiping))
                {

                    CRevElement neighbour = new CRevElement(endConnector.owner);

                    if (neighbour.isFlexCurve())
                    {
                        CRevCurveElement curveElement = new CRevCurveElement(neighbour.element);

                        var nonHorizontalEndConnectorSet = curveElement.endConnectors.nonHorizontalConnectors();

                        if (nonHorizontalEndConnectorSet.size > 0)
                        {
                            NonHorizontalElements.Add(curveElement);
                        }

                        FlexCurves.Add(curveElement);

                    }
                }
            }
        }



        /// <summary>
        /// For each non-horizontal element that is not a flex curve, looks through its
        /// non-horizontal, non-piping end connectors for a neighbouring curve and records it in
        /// SidewaysCurves.
        /// </summary>
        private void FetchNeigbourSidewaysCurves()
        {
            foreach (CRevDetailedElement n in NonHorizontalElements)
            {
                if (n.isFlexCurve())
                {
                    continue;
                }

                CRevConnectorSet nonHorizontalSet = n.endConnectors.connectorsExcludingDomain(Domain.DomainPiping).nonHorizontalConnectors();

                foreach (CRevConnector conn in nonHorizontalSet)
                {
                    // For a tap, a neighbouring connector of Curve type is skipped, so the tap's
                    // arc connection is not taken as a sideways curve.
                    if (n.isTap())
                    {
                        CRevConnector otherNeighbourConn = conn.neighbour();

                        if (otherNeighbourConn.connector.ConnectorType == ConnectorType.Curve)
                        {
                            //ignore arcs between tap and sideways curve.
                            continue;
                        }
                    }

                    // A connector with no neighbouring curve yields null and adds nothing.
                    CRevCurveElement neighbour = CRevCurveElement.neighbourCurve(conn);
                    if (neighbour != null)
                    {
                        SidewaysCurves.Add(neighbour);
                    }
                }
            }
        }



        //Cient requirenment: All elements should collected, not only neigbours 
        private void CollectAllDetailedElements()
        {
            // Lists are appended as they are, with no de-duplication: collar terminals are also in
            // HorizontalElements, and flex curves with a non-horizontal end are also in
            // NonHorizontalElements, so such elements appear more than once.
            AllDetailedElements.AddRange(NonHorizontalElements);
            AllDetailedElements.AddRange(HorizontalElements);
            AllDetailedElements.AddRange(CollarChangeableTerminal);

            AllDetailedElements.AddRange(SidewaysCurves);
            AllDetailedElements.AddRange(FlexCurves);

        }

        private void CollectAllElements()
        {
            // One entry per detailed element, in the same order and with the same repeats as
            // AllDetailedElements.
            foreach (CRevDetailedElement curve in AllDetailedElements)
            {
                AllElements.Add(curve.element);
            }
        }

    }
}
