/*
 * Reconnects pipes to generic drainage manholes that the user picks. The constructor scans the
 * project's plumbing fixtures of the given part class once and records, for each family, whether
 * it has a single generic manhole instance. Do then asks for a selection and runs each picked
 * manhole through UpdateDrainageManhole inside one transaction group, then shows the collected
 * messages in a report. For each manhole, pipes whose bounding boxes overlap it go to the MEP part
 * editor, which adds connectors. Connect then moves each pipe end to its intersection point and
 * joins it to the manhole connector found at that spot. The results and elementSelectionResult
 * fields are shared across these steps and are recreated at the start of every Do call.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Features.Piping
{
    /// <summary>
    /// The uniqueness map is filled only in the constructor, so instances placed after construction
    /// are not counted by later Do calls on the same object.
    /// </summary>
    public class GenericDrainageManholeUpdater : FeatureImplementationBase
    {
        /// <summary>
        /// Part class code used for both the constructor's project scan and the selection filter,
        /// so only fixtures of this class are ever considered.
        /// </summary>
        private readonly int partClassId;
        /// <summary>
        /// Keyed by family id value, not instance id. True means exactly one generic manhole
        /// instance of that family was seen at construction, and false means two or more. Example:
        /// instances of family 10 seen twice and of family 20 once give {10: false, 20: true}.
        /// </summary>
        private Dictionary<long, bool> allProjectManholes;
        /// <summary>
        /// Messages shown in the report at the end of Do; every valid FamilyInstance processed
        /// appends its own result set here.
        /// </summary>
        private CRevOperationResult results;
        /// <summary>
        /// Errors from GetElements; they take the place of results when the selection yields
        /// nothing usable.
        /// </summary>
        private CRevOperationResult elementSelectionResult;

        public GenericDrainageManholeUpdater(UIApplication uiApp, int partCId)
        : base(uiApp)
        {
            partClassId = partCId;
            allProjectManholes = new Dictionary<long, bool>();
            // Takes every plumbing fixture instance of this part class in the document;
            // AddToDrainageManholes keeps only the generic manholes.
            var genericManholes = CRevElementIter.familyInstances(Document, BuiltInCategory.OST_PlumbingFixtures, partCId);
            genericManholes.ForEach(item => AddToDrainageManholes(item));
        }

        /// <summary>
        /// Updates connectors of generic drainage manholes that intersect with a pipe.
        /// </summary>
        /// <returns>Returns true only if manholes were found.</returns>
        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // New result objects per run keep messages from an earlier Do out of this report.
                results = new CRevOperationResult();
                elementSelectionResult = new CRevOperationResult();
                List<Element> manholes = GetElements();
                bool manholesFound = false;
                if (manholes != null && manholes.Count > 0)
                {
                    using (var transGrp = new TransactionGroup(Document,
                        CRevString.localStr(73828, "Drainage manhole update")))
                    {
                        transGrp.Start();
                        // The OR makes manholesFound true as soon as any one manhole updates
                        // successfully, and later manholes are still processed after a failure.
                        // Each manhole runs in its own nested group, so a failure rolls back only
                        // that manhole.
                        manholes.ForEach(item => manholesFound |= UpdateDrainageManhole(item));
                        // Assimilate merges the per-manhole groups into one undo entry.
                        transGrp.Assimilate();
                        if (transGrp.GetStatus() != TransactionStatus.Committed)
                        {
                            MTrace.WriteLine("Do: Update failed, transaction group state " + transGrp.GetStatus());
                            // On failure the per-manhole messages are discarded and replaced by a
                            // single general error.
                            results.Clear();
                            results.addResultMessage(CRevString.localStr(73824, "Drainage manhole update failed"),
                                73740, CRevResultMessage.ResultType.ERROR);
                        }
                    }
                    if (results.Count > 0)
                    {
                        CRevResultReportView.show(UiApplication, results, false);
                    }
                }
                else
                {
                    results.Clear();
                    // When nothing usable was picked, results points to the selection errors, no
                    // report is shown here and Do returns false.
                    results = elementSelectionResult;
                }
                return manholesFound;
            }
        }

        private List<Element> GetElements()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                elementSelectionResult.Clear();
                CRevSelection selection = new CRevSelection(UiDocument);
                // Traditional BelviLix parts
                CRevInstanceFilterRule instFilterRule = new CRevInstanceFilterRule();
                // The three rules together limit the pick to instance parts in the plumbing
                // fixture category that carry this partClassId.
                selection.filter.addRule(instFilterRule);
                // Category: Plumbing fixtures
                selection.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_PlumbingFixtures));
                // Part code
                selection.filter.addRule(new CRevPartClassFilterRule(partClassId));
                List<Element> elements = selection.selectElements(true,
                                        CRevString.localStr(73820, "Select the drainage manholes that you want to update"));
                // A null return is treated as no selection: an error is recorded and an empty list
                // is returned, so Do takes its else branch.
                if (elements != null)
                {
                    // Narrows the pick to generic manholes by their family setting. An element
                    // that is not a FamilyInstance passes a null family to the check.
                    elements = elements.FindAll(item => IsGenericDrainageManhole((item as FamilyInstance)?.Symbol.Family));
                    if (!elements.Any())
                    {
                        elementSelectionResult.addResultMessage(CRevString.localStr(73823, "Select only generic drainage manholes"),
                            73823, CRevResultMessage.ResultType.ERROR);
                    }
                }
                else
                {
                    elementSelectionResult.addResultMessage(CRevString.localStr(73820, "Select the drainage manholes that you want to update"),
                            73820, CRevResultMessage.ResultType.ERROR);
                    elements = new List<Element>();
                }
                return elements;
            }
        }

        /// <summary>
        /// A family counts as a generic manhole when its element settings hold a non-empty
        /// MC_Generic_Template_Name; the value itself is not used further.
        /// </summary>
        public static bool IsGenericDrainageManhole(Family family)
        {
            CRevElementSettings s = new CRevElementSettings(family);
            string origin = s.value("MC_Generic_Template_Name");
            return !string.IsNullOrEmpty(origin);
        }

        /// <summary>
        /// Called once for each project instance from the constructor. The first instance of a
        /// family adds true, and any later instance sets it to false, where it stays.
        /// </summary>
        private void AddToDrainageManholes(FamilyInstance elem)
        {
            // Should not be null if part class is correct
            if (elem?.Symbol?.Family?.Id != null && IsGenericDrainageManhole(elem.Symbol.Family))
            {
                long elemId = ElemId.GetValue(elem.Symbol.Family.Id);
                if (allProjectManholes.ContainsKey(elemId))
                {
                    allProjectManholes[elemId] = false;
                }
                else
                {
                    allProjectManholes.Add(elemId, true);
                }
            }
        }

        /// <summary>
        /// Returns the recorded flag. Families missing from the map, for example with no family id
        /// or added after construction, count as unique and return true.
        /// </summary>
        private bool IsUniqueFamilyInstance(FamilyInstance elem)
        {
            bool res = true;
            ElementId famId = elem.Symbol?.Family?.Id;
            if (famId != null && allProjectManholes.ContainsKey(ElemId.GetValue(famId)))
            {
                res = allProjectManholes[ElemId.GetValue(famId)];
            }
            return res;
        }

        /// <summary>
        /// Does not create results if the element has been removed or edited not permitted.
        /// </summary>
        /// <param name="elem">Element to be updated, must be a drainage manhole FamilyInstance.</param>
        /// <returns>Returns true only if an element is a generic drainage manhole, it's family is unique (no other instances) and it was updated
        /// without problems.</returns>
        private bool UpdateDrainageManhole(Element elem)
        {
            bool res = false;
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Deleted elements and elements that are not FamilyInstance are skipped: res stays
                // false and no message is appended.
                if (elem?.IsValidObject == true && elem is FamilyInstance)
                {
                    MTrace.WriteLine($"{nameof(UpdateDrainageManhole)}/ {elem?.Name} ({ElemId.GetValue(elem.Id)}): Update started");
                    res = true;
                    var updateResult = new CRevOperationResult();
                    FamilyInstance manhole = (FamilyInstance)elem;
                    // A family shared by several instances is rejected before any permission check
                    // or geometry work, so it is never edited.
                    if (IsUniqueFamilyInstance(manhole))
                    {
                        // Permission is checked for the instance's type (Symbol), not for the
                        // instance itself.
                        if (ElementBase.PermissionToEditElement(Document, manhole.Symbol.Id))
                        {
                            // This group wraps both the editor's changes and the connection
                            // transaction, so a failed connection can undo both with one RollBack.
                            using (var transGrp = new TransactionGroup(Document, "Update"))
                            {
                                transGrp.Start();
                                List<Tuple<Connector, XYZ>> newConnectors = new List<Tuple<Connector, XYZ>>();
                                var pipeList = IntersectingPipes(manhole);
                                // Reads instance parameters A to J in that order and passes them
                                // to the editor.
                                var e = ManholeParameters(new CElementParameters(manhole));
                                var manholeMEPPart = new CRevMEPDistributionPartEditor(manhole, true, e);
                                // On success, newConnectors is filled with pairs of pipe connector
                                // and intersection point, one pair for each connection still to be
                                // made.
                                res = manholeMEPPart.updatePipeConnectors(pipeList, newConnectors);
                                if (res)
                                {
                                    MTrace.WriteLine($"{nameof(UpdateDrainageManhole)}/ {elem?.Name} ({ElemId.GetValue(elem.Id)}): Connectors have been added.");
                                    using (var trans = new Transaction(Document, "Update"))
                                    {
                                        trans.Start();
                                        bool ok = true;
                                        // Stops at the first failed connection; pairs after it are
                                        // not attempted.
                                        foreach (var tuple in newConnectors)
                                        {
                                            Connector pipeConn = tuple.Item1;
                                            XYZ intersectionPoint = tuple.Item2;
                                            ok = Connect(pipeConn, manhole, intersectionPoint, updateResult);
                                            if (!ok)
                                            {
                                                break;
                                            }
                                        }
                                        // The transaction is committed even after a failure. The
                                        // group RollBack below then undoes this transaction
                                        // together with the editor's changes.
                                        trans.Commit();
                                        if (!ok)
                                        {
                                            transGrp.RollBack();
                                            MTrace.WriteLine($"{nameof(UpdateDrainageManhole)}/ {elem?.Name} ({ElemId.GetValue(elem.Id)})): Error / Update failed. Connection to a pipe failed. Changes rolled back");
                                            updateResult.addResultMessage(CRevString.localStr(73738, "Generic drainage manhole update failed. Connection to a pipe failed."),
                                                73738, CRevResultMessage.ResultType.ERROR, manhole);
                                            res = false;
                                        }
                                        else
                                        {
                                            // The statuses of both the transaction and the group
                                            // are checked after merging. Either one failing
                                            // replaces this manhole's messages with a general
                                            // error and makes res false.
                                            transGrp.Assimilate();
                                            if (trans.GetStatus() != TransactionStatus.Committed
                                                || transGrp.GetStatus() != TransactionStatus.Committed)
                                            {
                                                MTrace.WriteLine($"{nameof(UpdateDrainageManhole)}/ {elem?.Name} ({ElemId.GetValue(elem.Id)})): Error / Drainage manhole update failed. Commit failed");
                                                updateResult.Clear();
                                                updateResult.addResultMessage(CRevString.localStr(73824, "Drainage manhole update failed"),
                                                    73740, CRevResultMessage.ResultType.ERROR, manhole);
                                                res = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    MTrace.WriteLine($"{nameof(UpdateDrainageManhole)}/ {elem?.Name} ({ElemId.GetValue(elem.Id)})): Error / Drainage manhole update failed. Connectors could not be added");
                                    updateResult.addResultMessage(CRevString.localStr(73824, "Drainage manhole update failed"),
                                        73740, CRevResultMessage.ResultType.ERROR, manhole);
                                    res = false;
                                }
                            }
                        }
                        else
                        {
                            MTrace.WriteLine($"{nameof(UpdateDrainageManhole)}/ {elem?.Name} ({ElemId.GetValue(elem.Id)}): Error / No permission to update the element.");
                            updateResult.addResultMessage(CRevString.localStr(62734, "No permission to update the element"),
                                62734, CRevResultMessage.ResultType.ERROR, manhole);
                            res = false;
                        }
                    }
                    else
                    {
                        MTrace.WriteLine($"{nameof(UpdateDrainageManhole)}/ {elem?.Name} ({ElemId.GetValue(elem.Id)}): Error / There can be only one instance of the generic drainage manhole family if the connectors are updated.");
                        updateResult.addResultMessage(CRevString.localStr(73826, "There can be only one instance of the generic drainage manhole family if the connectors are updated"),
                                    73742, CRevResultMessage.ResultType.ERROR, manhole);
                        res = false;
                    }
                    // Appended for every valid FamilyInstance, whether the update succeeded or
                    // not.
                    results.append(updateResult);
                }
                return res;
            }
        }

        /// <summary>
        /// Finds and moves the manhole connector that matches the pipe connector. Moves the nearest manhole connector if there is no exact match. Skips invalid pipes.
        /// </summary>
        /// <param name="pipeConn">Pipe connector, must be at the end of a pipe.</param>
        /// <param name="manholeInstance">Manhole that must be connected to a pipe.</param>
        /// <param name="intersectionPoint">The manhole intersection plane following this point is used to find the manhole connector that connects to pipe connector.</param>
        /// <returns>True only if both connectors are valid (permission, object) and the connection was made without an error.</returns>
        private bool Connect(Connector pipeConn, Element manholeInstance, XYZ intersectionPoint, CRevOperationResult result)
        {
            // Null inputs and invalid pipe owners are skipped and still return true, so they do
            // not stop the remaining connections in the caller's loop.
            if (pipeConn != null && manholeInstance != null)
            {
                CRevConnector conn = new CRevConnector(pipeConn);
                Element pipeElem = conn.owner;
                if (pipeElem?.IsValidObject == true)
                {
                    if (ElementBase.PermissionToEditElement(Document, pipeElem.Id))
                    {
                        using (var trans = new SubTransaction(Document))
                        {
                            trans.Start();
                            // The pipe end is moved first, so FindCorrectConnector, which searches
                            // by the same point, finds the manhole connector at that spot.
                            conn.moveNextTo(intersectionPoint);
                            Connector manholeConn = FindCorrectConnector(manholeInstance, intersectionPoint);
                            // If no manhole connector is found, the pipe stays moved but
                            // unconnected, and the method still returns true.
                            if (manholeConn != null)
                            {
                                pipeConn.ConnectTo(manholeConn);
                            }
                            trans.Commit();
                            // Only a failed subtransaction commit yields false here; the message
                            // is attached to the pipe, not the manhole.
                            if (trans.GetStatus() != TransactionStatus.Committed)
                            {
                                MTrace.WriteLine($"Manhole instance/ {manholeInstance.Name} ({ElemId.GetValue(manholeInstance.Id)}), pipe {pipeElem.Name} ({ElemId.GetValue(pipeElem.Id)}): Connection update commit failed");
                                result?.addResultMessage(CRevString.localStr(71716, "Connection failed"),
                                    71716, CRevResultMessage.ResultType.ERROR, pipeElem);
                                return false;
                            }
                            else
                            {
                                MTrace.WriteLine($"Manhole instance/ {manholeInstance.Name} ({ElemId.GetValue(manholeInstance.Id)}), pipe {pipeElem.Name} ({ElemId.GetValue(pipeElem.Id)}): Connection updated ok");
                            }
                        }
                    }
                    else
                    {
                        result?.addResultMessage(CRevString.localStr(62734, "No permission to update the element"),
                            62734, CRevResultMessage.ResultType.ERROR, pipeElem);
                        MTrace.WriteLine($"Manhole instance/ {manholeInstance.Name} ({ElemId.GetValue(manholeInstance.Id)}), pipe {pipeElem.Name} ({ElemId.GetValue(pipeElem.Id)}): No permission to update the pipe.");
                        return false;
                    }
                }
                else
                {
                    MTrace.WriteLine($"Manhole instance/ {manholeInstance?.Name} ({ElemId.GetValueOrNull(manholeInstance?.Id)}): Invalid pipe skipped");
                }
            }
            return true;
        }

        /// <summary>
        /// Find all pipes that may intersect given manholeInstance
        /// </summary>
        /// <returns>List of all pipes that bounding box instersects given manhole's bounding box, can be empty</returns>
        private List<Pipe> IntersectingPipes(FamilyInstance manhole)
        {
            // The null view gives the model bounding box. A manhole without one yields an empty
            // list and so no connections.
            BoundingBoxXYZ manholeBBox = manhole.get_BoundingBox(null);
            if (manholeBBox != null)
            {
                // Overlap of axis-aligned boxes only, so the list can include pipes that pass near
                // the manhole without touching its geometry.
                var pipes = ElementIter.ElementInstancesIntersecting(Document, manholeBBox, BuiltInCategory.OST_PipeCurves);
                var res = pipes.ConvertAll(x => (Pipe)x);
                MTrace.WriteLine(MTrace.Note, $"Found {res.Count} pipes that may intersect {ElemId.GetValue(manhole.Id)}");
                return res;
            }
            return new List<Pipe>();
        }

        /// <param name="manhole">The connectors of this element are searched.</param>
        private Connector FindCorrectConnector(Element manhole, XYZ connLoc)
        {
            // Only end connectors in the piping domain are searched, and connectorByPos chooses
            // among them by position.
            CRevDetailedElement mhole = new CRevDetailedElement(manhole);
            var allConns = mhole.endConnectors.connectorsByDomain(Domain.DomainPiping);
            return allConns.connectorByPos(connLoc).connector;
        }

        /// <param name="manhole">Must not be null.</param>
        private bool CheckSystemValidity(Element manhole)
        {
            CRevDetailedElement mhole = CRevElementFactory.instance.createDetailedElement(manhole);
            var connSys = mhole.endConnectors.get_domainSystems(Domain.DomainPiping);
            var neighSys = mhole.endNeighbours.get_domainSystems(Domain.DomainPiping);
            if (connSys.Count > 1 || neighSys.Count > 1 || (connSys.Count == 1 && neighSys.Count == 1
                && connSys[0].Id != neighSys[0].Id))
            {
                MTrace.WriteLine(MTrace.Note, $"CheckSystemValidity: System inconsistency, only one system can be connected: ({connSys.Count} /{neighSys.Count} )");
                return false;
            }
            return true;
        }

        private List<string> ManholeInputValDict()
        {
            // Ten parameter names, A through J; their order sets the order of the parameter list
            // passed to the editor.
            var connDict = new List<string> { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };
            return connDict;
        }

        public List<CParameter> ManholeParameters(CElementParameters elemParams)
        {
            // Each name is looked up through elemParams.parameter, so the returned list matches
            // the names one for one, in the same order.
            return ManholeInputValDict().Select(elemParams.parameter).ToList();
        }
    }
}
