/*
 * Collects Revit elements for a feature according to a RangeType: the user's selection or
 * preselection, a picked branch, a picked network, the members of an MEP system, the active view
 * or the whole project. The constructor and each parameterised SelectElements call pass through
 * ResetSelector, which clears Elements, copies the categories and empties the selection filter.
 * SelectElements() then gathers candidates by range and, unless they were already filtered, runs
 * them through the filter rules built by AddFiltering. Network and branch ranges build the net
 * through a pick-network provider whose calculation discipline is derived from the start element's
 * connector system classifications. The discipline field can be rewritten during selection when it
 * starts as DTBOTH.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using MagiQpdSrv;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using UI = Autodesk.Revit.UI; 

namespace Welvidor.BelviLix.Features.Common
{
    public class ElementSelector : FeatureImplementationBase
    {
        private List<BuiltInCategory> categories;
        /// <summary>
        /// Starts as the constructor's value. While it is DTBOTH, picking a start element
        /// overwrites it with DTDUCT or DTPIPE, and that value stays until the next reset.
        /// </summary>
        private disciplineId discipline;
        /// <summary>
        /// Selects for both disciplines, so the network ranges let the user pick either a pipe or a
        /// duct start element.
        /// </summary>
        public ElementSelector(UI.UIApplication uiApp, List<BuiltInCategory> cats, RangeType range) : 
            this(uiApp, cats, range, disciplineId.DTBOTH)
        {
        }
        
        public ElementSelector(UI.UIApplication uiApp, List<BuiltInCategory> cats, RangeType range, disciplineId discipId) : base(uiApp)
        {
            // Elements and Selections must exist before ResetSelector runs, because it clears the
            // one and the other's filter rules.
            Elements = new List<Element>();
            categories = new List<BuiltInCategory>();
            Selections = new CRevSelection(UiDocument);

            // Network building stays in the current document and ignores linked models unless a
            // caller changes these properties before selecting.
            ThisDocumentOnly = true;
            ProjectLinksSupported = false;
            ResetSelector(discipId, cats, range);
            OneBranchEnough = false;
        }

        public List<Element> Elements { get; set; }
        public RangeType Range { get; set; }

        public CRevSelection Selections { get; private set; }

        public bool ThisDocumentOnly { get; set; }

        public bool ProjectLinksSupported { get; set; }

        // SpecialFilter can be used to filter out found elements
        // for example to ignore dynamic parts in calculations SpecialFilter can be used to filter those out
        public CRevElementFilterRuleBase SpecialFilter { get; set; }

        // OneBranchEnough is true if the user selected net ignores connections at splits.
        public bool OneBranchEnough { get; set; } 

        /// <summary>
        /// Repeats the selection with the stored settings; the reset this triggers clears any
        /// elements from an earlier run.
        /// </summary>
        public override bool Do()
        {
            return SelectElements(discipline, categories, Range);
        }

        /// <summary>
        /// Sets up the category and special filter rules first, so the preselection check on the
        /// caller's list uses them.
        /// </summary>
        public void CheckPreselection(List<Element> elems)
        {
            AddFiltering();
            Selections.checkPreSelection(elems);
        }

        /// <summary>
        /// Clears Elements before selecting, whereas the parameterless overload appends to whatever
        /// Elements already holds.
        /// </summary>
        public bool SelectElements(disciplineId discipId, List<BuiltInCategory> cats, RangeType range)
        {
            ResetSelector(discipId, cats, range);
            return SelectElements();
        }

        public bool SelectElements()
        {
            // Set for ranges whose results need no further filtering; otherwise the found elements
            // pass through the selection filter at the end.
            bool allOk = false;
            List<Element> foundElements = new List<Element>();
            switch (Range)
            {
                case RangeType.SRPreSelection:
                case RangeType.SRSelection:
                    // Only SRSelection asks the selection to unwrap systems; SRPreSelection takes
                    // the selected elements as they are.
                    bool unWrapSystems = false;
                    if (Range == RangeType.SRSelection)
                    {
                        unWrapSystems = true;
                    }

                    // Filtering is set before selecting because the elements are filtered while
                    // the user selects, which is why allOk is true for these ranges.
                    AddFiltering();                    
                    foundElements = Selections.selectElements(unWrapSystems);
                    allOk = true;
                    break;

                case RangeType.SRBranch:
                    // The branch start is picked with the current discipline; BuildNetworkOrBranch
                    // resolves DTBOTH from the first picked element.
                    List<Element> startElems = Selections.pickBranchDuctOrPipe(discipline);
                    if (startElems != null && startElems.Count > 0)
                    {
                        var net = BuildNetworkOrBranch(startElems, true);
                        if (net != null)
                        {
                            foundElements.AddRange(net.elements);
                        }
                    }
                    break;

                case RangeType.SRNetwork:
                    Element startElem = null;
                    // With DTBOTH the user may pick a pipe or a duct element, and its default
                    // discipline replaces DTBOTH for the rest of the selection.
                    if (discipline == disciplineId.DTBOTH)
                    {
                        startElem = GetElementAndDefaultDiscipline();
                    }

                    // If that pick gave nothing, discipline is still DTBOTH and the else branch
                    // asks for a pipe network.
                    if (startElem == null)
                    {
                        if (discipline == disciplineId.DTDUCT)
                        {
                            startElem = Selections.selectDuctNetwork(false);
                        }
                        else
                        {
                            startElem = Selections.selectPipeNetwork(false);
                        }
                    }
                    if (startElem != null)
                    {
                        List<Element> startElems2 = new List<Element> { startElem };

                        var net = BuildNetworkOrBranch(startElems2, false);
                        if (net != null)
                        {
                            foundElements.AddRange(net.elements);
                        }
                    }
                    break;

                case RangeType.DLDomain:
                    MEPSystem system = null;
                    // Any discipline other than DTDUCT, including DTBOTH when no element was
                    // picked, searches the piping domain.
                    Domain domain = Domain.DomainHvac;
                    Element startElem2 = null;
                    if (discipline == disciplineId.DTBOTH)
                    {
                        startElem2 = GetElementAndDefaultDiscipline();
                    }

                    if (discipline == disciplineId.DTDUCT)
                    {
                        if (startElem2 == null)
                        {
                            startElem2 = Selections.selectDuctNetwork(false);
                        }
                    }
                    else
                    {
                        domain = Domain.DomainPiping;
                        if (startElem2 == null)
                        {
                            startElem2 =  Selections.selectPipeNetwork(false);
                        }
                    }

                    if (startElem2 != null)
                    {
                        // Collects the elements of the system the start element belongs to in the
                        // chosen domain; the system itself comes back through the ref argument and
                        // is not used further.
                        foundElements = CRevSystem.elementsBySystem(startElem2, domain, ref system);
                    }
                   
                    break;

                case RangeType.DLView:
                    // Category-limited instances in the active view need a second pass only when a
                    // special filter is set.
                    foundElements = ElementIter.ElementInstances(Document, categories, Document.ActiveView.Id);
                    allOk = SpecialFilter == null;
                    break;

                case RangeType.DLPro:
                case RangeType.None:
                    foundElements = ElementIter.ElementInstances(Document, categories);
                    allOk = SpecialFilter == null;
                    break;
                    
                default:
                    break;
            }
            
            // A null or empty result returns false without touching Elements.
            if (foundElements != null && foundElements.Count > 0)
            {
                if (!allOk)
                {
                    AddFiltering();
                    Elements.AddRange(Selections.filter.filterElements(foundElements));
                }
                else
                {
                    Elements.AddRange(foundElements);
                }

                // Success means something survived filtering; for example, three picked elements
                // that all fail the category rule give false.
                return Elements.Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Categories are copied, so later changes to the caller's list do not affect this
        /// selector.
        /// </summary>
        private void ResetSelector(disciplineId discipId, List<BuiltInCategory> cats, RangeType range)
        {
            Elements.Clear();
            categories = new List<BuiltInCategory>(cats);
            Range = range;
            discipline = discipId;
            Selections.filter.clearRules();
        }

        // Adding filtering is not needed if object selection using Revit Selection is done because
        // elements are filtered with Revit selection
        private void AddFiltering()
        {
            // Rules are rebuilt from scratch each time, so repeated calls do not stack duplicate
            // rules; an empty category list adds no category rule.
            Selections.filter.clearRules();
            if (categories.Count > 0)
            {
                Selections.filter.addRule(new CRevCategoryFilterRule(categories));
            }
            if (SpecialFilter != null)
            {
                Selections.filter.addRule(SpecialFilter);
            }
        }

        /// <summary>
        /// Lets the user pick a pipe or duct network element and sets discipline from its default
        /// discipline, falling back to DTPIPE when that is undefined. It returns null and leaves
        /// discipline unchanged if nothing is picked.
        /// </summary>
        private Element GetElementAndDefaultDiscipline()
        {
            Element startElem = Selections.selectPipeOrDuctNetwork(false);
            CRevElement temp = null;
            if (startElem != null)
            {
                temp = new CRevElement(startElem);
                if (temp != null)
                {
                    discipline = (disciplineId)temp.defaultDisciplineInt();
                    if (discipline == disciplineId.DTUNDEFINED)
                    {
                        discipline = disciplineId.DTPIPE;
                    }
                }
            }

            return startElem;
        }

        /// <summary>
        /// Builds a branch or a whole network from the start elements, using the first one to
        /// settle the discipline and the calculation discipline. It returns null when the list is
        /// empty or the provider yields no network.
        /// </summary>
        private CRevNetworkNew BuildNetworkOrBranch(List<Element> startElems, bool isBranch)
        {
            CRevNetworkNew network = null;
            if (startElems != null && startElems.Count > 0)
            {
                CRevElement startElem = new CRevElement(startElems[0]);
                if (discipline == disciplineId.DTBOTH)
                {
                    discipline = startElem.isDuctPart() ? disciplineId.DTDUCT : disciplineId.DTPIPE;
                }

                CalculationDiscipline calcDisc = GetCalcDiscipline(startElem);
                // The project-link and one-branch settings are copied from the public properties
                // at call time, so they must be set before selecting.
                CRevPickNetworkProvider networkProvider = new CRevPickNetworkProvider(UiDocument, 
                    calcDisc, isBranch, ThisDocumentOnly, false)
                {
                    linkedNetworks = ProjectLinksSupported,
                    oneBranchEnough = OneBranchEnough
                };

                networkProvider.tryGetNetwork(ref network, startElems);
            }
            return network;
        }

        // Check whether its pipe or duct system, which is defined by the start element.
        // Piping disciplines are checked by the system classifications of the end connectors.
        private CalculationDiscipline GetCalcDiscipline(CRevElement startElem)
        {
            // The classification checks run in a fixed order and the first match wins. For
            // example, end connectors carrying both DomesticHotWater and SupplyHydronic give
            // PLUMBING, because the hydronic list is tried first. Duct elements, and pipes with no
            // matching or no end connectors, fall through to TD_SYSTEM.
            if (discipline == disciplineId.DTBOTH)
            {
                discipline = startElem.isDuctPart() ? disciplineId.DTDUCT : disciplineId.DTPIPE;
            }

            if (discipline == disciplineId.DTPIPE || (discipline == disciplineId.DTBOTH && startElem.isPipePart()))
            {
                // A missing end-connector set yields null, which HasClassification treats as no
                // match.
                CRevConnectorSet endConns = startElem.endConnectors?.connectorsByDomain(Domain.DomainPiping);
                var list = new List<MEPSystemClassification> { MEPSystemClassification.SupplyHydronic,
                        MEPSystemClassification.ReturnHydronic };

                if (HasClassification(endConns, list))
                {
                    return CalculationDiscipline.PLUMBING;
                }

                list.Clear();
                list.Add(MEPSystemClassification.DomesticColdWater);
                list.Add(MEPSystemClassification.DomesticHotWater);
                // ReturnHydronic appears again here, but any element carrying it was already
                // matched by the first check.
                list.Add(MEPSystemClassification.ReturnHydronic);

                if (HasClassification(endConns, list))
                {
                    return CalculationDiscipline.SANITARY;
                }

                list.Clear();
                list.Add(MEPSystemClassification.FireProtectWet);

                if (HasClassification(endConns, list))
                {
                    return CalculationDiscipline.FIRE;
                }

                list.Clear();
                list.Add(MEPSystemClassification.Sanitary);

                if (HasClassification(endConns, list))
                {
                    return CalculationDiscipline.SANITARY;
                }

                list.Clear();
                list.Add(MEPSystemClassification.OtherPipe);

                if (HasClassification(endConns, list))
                {
                    return CalculationDiscipline.SAMETDESCENDERS;
                }
            }

            return CalculationDiscipline.TD_SYSTEM;
        }

        /// <summary>
        /// True when any connector in the set carries any of the listed classifications. On a miss,
        /// List.Find returns the enum's default, and the result is compared with
        /// UndefinedSystemClassification to tell a miss from a hit.
        /// </summary>
        private bool HasClassification(CRevConnectorSet conns, List<MEPSystemClassification> classifs)
        {
            if (conns == null)
            {
                return false;
            }
            MEPSystemClassification classif = classifs.Find(item => conns.hasSystemClassification(item));
            return classif != MEPSystemClassification.UndefinedSystemClassification;
        }
    }
}
