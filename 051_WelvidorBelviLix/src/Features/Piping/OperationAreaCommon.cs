/*
 * Base for commands that update sprinklers and electrical or data devices. It gathers the target
 * elements for a chosen selection range and passes each one to the subclass's UpdateElement inside
 * a single transaction. FetchElements turns the range into elements: a user pick, the
 * preselection, the active view, the connected network, the system, or the whole model. It then
 * keeps only elements in the supported categories that can be selected in the active view. Do ties
 * fetching and updating together for a standalone run, and the protected helpers let subclasses
 * find an element's piping domain and its operation area provider.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Geometry.OperationArea;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

#endregion

namespace Welvidor.BelviLix.Features.Piping
{
    /// <remarks>
    ///     Implementation of the command for the Create Operational Area feature.
    /// </remarks>
    public abstract class OperationAreaCommon : FeatureImplementationBase
    {
        /// <summary>
        ///     Description of a transaction for the operation.
        /// </summary>
        public abstract string TransactionName { get; }

        /// <summary>
        ///     Update a single element.
        /// </summary>
        /// <param name="elem">Element to update.</param>
        /// <returns>True if the element was updated.</returns>
        public abstract bool UpdateElement(Element elem);

        /// <summary>
        /// Categories the command works on: sprinklers plus every electrical device category. The
        /// same list limits the active-view and whole-model queries, the seed pick for the network
        /// and system ranges, and the final filter in FetchElements.
        /// </summary>
        private readonly List<BuiltInCategory> categories = new List<BuiltInCategory>();

        protected OperationAreaCommon(UIApplication uiApp)
            : base(uiApp)
        {
            categories.Add(BuiltInCategory.OST_Sprinklers);
            categories.AddRange(CRevCategoryGroupUtils.allElectricalDevices);
        }

        /// <summary>
        ///     Get elements which should be updated.
        /// </summary>
        public List<Element> FetchElements(SelectionRange range, out bool userCancel)
        {
            // userCancel is set only on the two ranges that prompt the user. An empty
            // preselection, a view without elements or an unmatched range leave it false and end
            // as an empty list.
            userCancel = false;
            List<Element> lElements = null;

            MTrace.WriteLine(MTrace.Note, $"Range: {(int) range}");
            if (range == SelectionRange.sbkSelection)
            {
                MTrace.WriteLine(MTrace.Note, "Range: Selection");
                var curSelection = new CRevSelection(UiDocument);
                string lMsg = CRevString.localStr(22002, "Select elements or ESC to cancel");
                lElements = curSelection.selectElements(true, lMsg);
                // A pick that returns null or no elements is treated as the user cancelling,
                // matching the ESC hint in the prompt.
                if (lElements?.Count > 0)
                    MTrace.WriteLine(MTrace.Note, $"Selected: {lElements.Count} elems");
                else
                {
                    MTrace.WriteLine(MTrace.Note, "User canceled.");
                    userCancel = true;
                }
            }
            else if (range == SelectionRange.sbkPreSelection)
            {
                MTrace.WriteLine(MTrace.Note, "Using preselected...");
                // Unlike the selection range, an empty preselection is not reported as a cancel.
                lElements = UiDocument.Selection.SelectionElements(Document);
                MTrace.WriteLine(MTrace.Note, $"Selected: {lElements?.Count()} elems");
            }
            else if (range == SelectionRange.sbkCurrentView)
            {
                MTrace.WriteLine(MTrace.Note, "Range: Current View");
                // A missing view and an invalid view id both leave lElements null, which later
                // becomes an empty list.
                if (Document?.ActiveView?.Id != null && Document.ActiveView.Id != ElementId.InvalidElementId)
                {
                    MTrace.WriteLine(MTrace.Note, "View: ", Document.ActiveView.Id.GetValue());
                    lElements = Document.ElementInstances(categories, Document.ActiveView.Id);
                }
                else
                    MTrace.WriteLine(MTrace.Note, "No active view.");

                MTrace.WriteLine(MTrace.Note, $"View: {lElements?.Count} elems");
            }
            else if (range == SelectionRange.sbkNetwork || range == SelectionRange.sbkSystem)
            {
                MTrace.WriteLine(MTrace.Note, "Range: Network");
                // The network and system ranges share the seed pick; isNetwork only decides which
                // search follows it.
                var isNetwork = range == SelectionRange.sbkNetwork;
                // pick single element to start search
                var lCurSelection = new CRevSelection(UiDocument);
                // The rule limits the pick to the categories list, so the user can only choose a
                // seed of a supported category.
                lCurSelection.filter.addRule(new CRevCategoryFilterRule(categories));
                Element seedElement = lCurSelection.selectElement(false,
                    CRevString.localStr(40224, "Please select the first element"));
                if (seedElement == null)
                {
                    MTrace.WriteLine(MTrace.Note, "User canceled.");
                    userCancel = true;
                }
                else
                {
                    var seedCRevElem = new CRevElement(seedElement);
                    // Electrical and data devices are searched through their circuits or their
                    // system code. Any other seed goes through the piping-based network or system
                    // search.
                    if (seedCRevElem.isElectricalDevice() || seedCRevElem.isDataDevice())
                        lElements = isNetwork
                            ? ElectricalNetwork(seedCRevElem)
                            : ElectricalSystemsElements(seedCRevElem);
                    else
                        lElements = isNetwork
                            ? SprinklerNetwork(seedCRevElem)
                            : SprinklerSystemElements(seedCRevElem);
                }
            }
            else if (range == SelectionRange.sbkAll)
            {
                MTrace.WriteLine(MTrace.Note, "Range: All");
                // These are instances from the whole model. The view filter below still trims them
                // to what the active view can select.
                lElements = Document.ElementInstances(categories);
            }

            MTrace.WriteLine(MTrace.Note, $"elems: {lElements?.Count}");
            // The filter is skipped for an empty result because Revit's FilteredElementCollector
            // rejects an empty id collection.
            if (lElements?.Count > 0)
                lElements = FilterForCategorAndView(lElements);

            MTrace.WriteLine(MTrace.Note, "Complete.");
            // Callers never get null: a missing result becomes an empty list.
            return lElements ?? new List<Element>();
        }

        /// <summary>
        ///     Run on its own: the preselected elements, else the elements the user picks, are
        ///     updated. False when the user cancels.
        /// </summary>
        public override bool Do()
        {
            // A current selection takes priority, and the user is prompted only when nothing is
            // selected. Example: three preselected elements give sbkPreSelection and no prompt.
            var range = UiDocument.Selection.GetElementIds().Count > 0 ? SelectionRange.sbkPreSelection : SelectionRange.sbkSelection;
            List<Element> elems = FetchElements(range, out bool userCancel);
            // A cancel returns false before any transaction is opened, so the model is not
            // touched.
            if (userCancel)
                return false;
            UpdateElements(elems);
            return true;
        }

        /// <summary>
        ///     Update all given elements.
        /// </summary>
        /// <param name="elems">List of elements to update.</param>
        /// <returns>Number of successfully updated elements.</returns>
        public virtual int UpdateElements(List<Element> elems)
        {
            // A null list is processed as empty, so the transaction is opened and disposed without
            // a commit and 0 is returned.
            if (elems == null)
                elems = new List<Element>();

            MTrace.WriteLine(MTrace.Note, "elems: %d", elems.Count);
            var updCount = 0;
            MTrace.WriteLine(MTrace.Note, "Starting transaction...");
            // All updates share one transaction, so together they form one undo step.
            using (var lTrans = new Transaction(Document, "Updating elements"))
            {
                lTrans.Start();
                MTrace.WriteLine(MTrace.Note, "Processing elements...");
                foreach (var curElem in elems)
                {
                    // Null entries are skipped and do not count as failures.
                    if (null != curElem)
                    {
                        if (!UpdateElement(curElem))
                            MTrace.WriteLine(MTrace.Note, "updateElement failed.");
                        else
                            updCount++;
                    }
                }

                // The transaction is committed only if at least one update succeeded. An
                // uncommitted started Revit transaction is rolled back on dispose. Example: 4 of 5
                // updated commits and returns 4; 0 of 5 rolls back and returns 0.
                if (updCount > 0)
                {
                    MTrace.WriteLine(MTrace.Note, "Committing transaction...");
                    lTrans.Commit();
                }
            }

            MTrace.WriteLine(MTrace.Note, "Complete.");
            return updCount;
        }

        /// <summary>
        /// Finds the MEP domain used to search the network from an element; a null element throws
        /// ArgumentException. Only the piping domain is probed on the end connectors, so the result
        /// is DomainPiping when a piping connector exists and DomainUndefined otherwise.
        /// </summary>
        protected static Domain GetDomainForElement(CRevElement elem)
        {
            if (null == elem)
            {
                MTrace.WriteLine(MTrace.Error, "elem is null.");
                throw new ArgumentException("elem is null");
            }

            var domains = new List<Domain>();
            if (elem.endConnectors.hasDomain(Domain.DomainPiping))
            {
                MTrace.WriteLine(MTrace.Note, "domain: Piping");
                domains.Add(Domain.DomainPiping);
            }

            MTrace.WriteLine(MTrace.Note, $"domains: {domains.Count}");
            if (domains.Count <= 0)
            {
                MTrace.WriteLine(MTrace.Note, "No domains.");
                return Domain.DomainUndefined;
            }

            if (domains.Count == 1)
            {
                MTrace.WriteLine(MTrace.Note, "One domain.");
                return domains[0];
            }

            // With several collected domains, the user picks one system from all of them.
            // Cancelling, or picking a system that is not a PipingSystem, gives DomainUndefined.
            MTrace.WriteLine(MTrace.Note, "Many domains.");
            var systems = new List<MEPSystem>();
            foreach (var curDomain in domains)
            {
                var domainSystems = elem.endConnectors.get_domainSystems(curDomain);
                if (null != domainSystems)
                    systems.AddRange(domainSystems);
            }

            MTrace.WriteLine(MTrace.Note, $"systems: {systems.Count}");

            var system = CRevUtil.askElement<MEPSystem>(new List<MEPSystem>(), systems,
                CRevString.localStr(22618,
                    "Ambiguous route, select system to proceed."));
            if (null == system)
            {
                MTrace.WriteLine(MTrace.Note, "User canceled.");
                return Domain.DomainUndefined;
            }

            MTrace.WriteLine(MTrace.Note, $"system (id: {system.Id.GetValue()})");

            var domain = Domain.DomainUndefined;
            if (system is PipingSystem)
            {
                MTrace.WriteLine(MTrace.Note, "domain: Piping");
                domain = Domain.DomainPiping;
            }

            MTrace.WriteLine(MTrace.Note, $"domain: {(int) domain}");
            MTrace.WriteLine(MTrace.Note, "Complete.");
            return domain;
        }

        /// <summary>
        ///     Return provider that is capable of calculating the operation areas for given element.
        /// </summary>
        protected IOperationAreaArrangementProvider SelectOpAFetcher(CRevElement elem)
        {
            // The sprinkler test compares category ids as long values and runs before the device
            // test, so a sprinkler always gets the sprinkler provider.
            if ((long) elem.element.Category.Id.GetCategoryValue() == (long) BuiltInCategory.OST_Sprinklers)
                return SprinklerOperAreaArrangementProvider.Default;

            if (elem.isElectricalDevice() || elem.isDataDevice())
                return ElectricalOperationAreaArrangementProvider.Default;

            return null; // With elements that do not have operation area
        }

        #region Private Helpers

        /// <summary>
        ///     Search whole network which contains given element
        /// </summary>
        private List<Element> SprinklerNetwork(CRevElement relem)
        {
            MTrace.WriteLine(MTrace.Note,
                $"elem: (cat: {relem.element.Category.Id.GetCategoryValue()}, id: {relem.Id64})");
            // A null return from this method ends as an empty list in FetchElements without
            // setting userCancel.
            var lDomain = GetDomainForElement(relem);
            MTrace.WriteLine(MTrace.Note, $"domain: {(int) lDomain}");
            if (Domain.DomainUndefined == lDomain)
            {
                MTrace.WriteLine(MTrace.Note, "Unknown domain or user canceled.");
                return null; // User canceled or impossible to determine suitable system
            }

            var networkBuilder = new CRevNetWorkBuilderNew();
            CRevNetworkNew network = networkBuilder.buildNetwork(relem, lDomain, 2);
            if ((null != network) && (null != network.elements))
            {
                MTrace.WriteLine(MTrace.Note, $"Selected: {network.elements.Count} elems");
                // Duplicates are removed with ElementEqualityComparer, keeping the first
                // occurrence of each element.
                var lNetworkElements = network.elements.Distinct(new ElementEqualityComparer());
                return lNetworkElements.ToList();
            }

            return null;
        }

        /// <summary>
        ///     Search whole piping system which contains given element
        /// </summary>
        private List<Element> SprinklerSystemElements(CRevElement relem)
        {
            MTrace.WriteLine(MTrace.Note,
                $"elem: (cat: {relem.element.Category.Id.GetCategoryValue()}, id: {relem.Id64})");
            var domains = new List<Domain>();
            // Only piping is probed, so a seed without a piping connector returns null and the
            // range gives an empty list.
            if (relem.endConnectors.hasDomain(Domain.DomainPiping))
                domains.Add(Domain.DomainPiping);

            if (domains.Count <= 0)
            {
                MTrace.WriteLine(MTrace.Error, "No domains.");
                return null;
            }

            MTrace.WriteLine(MTrace.Note, $"Selecting... (domains: {domains.Count})");
            MEPSystem system = null;
            // elementsBySystem fills system by ref, but only the element list is used. A null list
            // becomes empty, so this path returns an empty list rather than null.
            var lSelectedElements = CRevSystem.elementsBySystem(relem.element, domains, ref system) ?? new List<Element>();

            var lSystemElements = lSelectedElements.Distinct(new ElementEqualityComparer());
            return lSystemElements.ToList();
        }

        /// <summary>
        ///     Search whole electrical network which contains given element
        /// </summary>
        private List<Element> ElectricalNetwork(CRevElement relem)
        {
            // Each circuit of the seed contributes all of its elements, and Distinct collapses
            // elements shared between circuits. Example: circuits {d1,d2} and {d2,d3} give
            // d1,d2,d3. If no circuit collection is found, the method returns null.
            var circuits = (relem?.famInstance?.MEPModel).GetAllElectricalSystems();
            var lElementsInCircuits =
                circuits?.SelectMany(circuit => circuit.Elements.Cast<Element>());
            var distinct = lElementsInCircuits?.Distinct(new ElementEqualityComparer());
            return distinct?.ToList();
        }

        /// <summary>
        ///     Starting from given element search for electrical system using the electrical system code
        ///     shared parameter and return list of all elements found with that code.
        /// </summary>
        private List<Element> ElectricalSystemsElements(CRevElement relem)
        {
            string systemCode = string.Empty;
            // Only a seed whose electrical systems code parameter can be read goes on. The lookup
            // then covers the seed's whole document over the electrical device categories, so the
            // result is not limited to the active view until FetchElements filters it.
            if (relem.Parameters.tryGetValue(CSharedParamId.EElectricalSystemsCode, ref systemCode))
            {
                var lSelectedElements = CRevSystem.elementsByElectricalSystemCode(relem.element.Document, systemCode,
                    CRevCategoryGroupUtils.allElectricalDevices);
                if (null == lSelectedElements)
                    return null;

                var circuitElements = lSelectedElements.Distinct(new ElementEqualityComparer());
                return circuitElements.ToList();
            }

            return null;
        }

        /// <summary>
        ///     Filter elements according to whether they has their own category
        ///     and whether they are visible in the given current view
        /// </summary>
        private List<Element> FilterForCategorAndView(List<Element> elems)
        {
            // The collector starts from the given ids, so it can only narrow the list. The two
            // filters keep the elements in the categories list that can be selected in the active
            // view.
            var ids = elems.Select(e => e.Id);
            var elemCollector = new FilteredElementCollector(Document, ids.ToList());
            elemCollector.WherePasses(new ElementMulticategoryFilter(categories))
                .WherePasses(new SelectableInViewFilter(Document, Document.ActiveView?.Id)); // only elements that pass the view filter

            return elemCollector.ToElements().ToList();
        }

        #endregion
    }
}
