/*
 * Prepares and checks Revit pipe elbows for the bend-replacing scenarios of ReplacementScenario.
 * SaveSettings and ReadSettings keep a BendChangerSetting as an XML string in a named DataStorage
 * element. SolvePairs turns the picked elbows into ChangedBendData groups: one group per accepted
 * 90-degree elbow, or, through FindPairs, groups of two 45-degree or three 30-degree elbows found
 * by walking connectors and short pipes. IsValidBends checks that a group's elbows lie on one
 * plane and turn about 90 degrees in total. The three static tolerances are shared by the angle
 * tests, the selection filter and IsValidBends.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Welvidor.BelviLix.Utils
{
    public class BendChangerUtils
    {
        /// <summary>
        /// Tolerances in degrees, applied only below each nominal angle: a 90 elbow passes from 88
        /// to 90, a 45 from 43 to 45, and a 30 from 28.6666 to 30. SetSelectionFilters reads the
        /// same fields, so changing one changes both picking and checking.
        /// </summary>
        private static double tolerance90 = 2;
        private static double tolerance45 = 2;
        private static double tolerance30 = 1.3334;
        /// <summary>
        /// Serializes defs to XML and stores it under a fixed key in the DataStorage named
        /// storageName. The storage is created when it does not exist yet. Returns false only when
        /// the transaction fails to commit.
        /// </summary>
        public static bool SaveSettings(Autodesk.Revit.DB.Document document, string storageName, BelviLix.Common.Data.Serialization.BendChangerSetting defs)
        {
            // save settings
            Guid guid = CRevElementSettings.schemaId();
            // The lookup uses the settings schema GUID and the storage name, and may return null.
            // A missing storage is created later, inside the transaction.
            DataStorage dataStorage = ElementIter.DataStorageByName(document, guid, storageName);
            defs.SaveToString(out string xmlString);
            // An empty serialization skips the write entirely, and the method still reports true.
            if (!string.IsNullOrEmpty(xmlString))
            {
                using (Transaction tr = new Transaction(document, CRevString.localStr(75820, "Settings saved")))
                {
                    // The storage is created and written only after Start, because Revit accepts
                    // document changes only inside a started transaction.
                    tr.Start("Save settings");
                    if (dataStorage == null)
                    {
                        dataStorage = DataStorageNames.Create(document, storageName);
                    }
                    var dataSettings = new CRevElementSettings(dataStorage);
                    dataSettings.setValue("MC Bend Changer Settings", xmlString);
                    // The value is saved under the open transaction, so only the Commit status
                    // below decides the return value.
                    dataSettings.saveWithoutCommit();
                    TransactionStatus status = tr.Commit();
                    if (status != TransactionStatus.Committed)
                    {
                        return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Has three outcomes: null when no storage with that name exists, a default
        /// BendChangerSetting when the storage holds no value, and otherwise the deserialized
        /// settings.
        /// </summary>
        public static Welvidor.BelviLix.Common.Data.Serialization.BendChangerSetting ReadSettings(Autodesk.Revit.DB.Document document, string storageName)
        {
            Welvidor.BelviLix.Common.Data.Serialization.BendChangerSetting result = new Welvidor.BelviLix.Common.Data.Serialization.BendChangerSetting();
            Guid guid = CRevElementSettings.schemaId();
            DataStorage dataStorage = ElementIter.DataStorageByName(document, guid, storageName);
            if (dataStorage != null)
            {
                var dataSettings = new CRevElementSettings(dataStorage);
                // The key must match the one SaveSettings writes, or stored settings read back as
                // defaults.
                string xmlString = dataSettings.value("MC Bend Changer Settings");
                if (!string.IsNullOrEmpty(xmlString))
                {
                    result = SerializeXmlBase.FromXmlString<BendChangerSetting>(xmlString);
                }
            }
            else
            {
                return null;
            }
            return result;
        }
        /// <summary>
        /// True for angles from 90 minus tolerance90 up to exactly 90. With tolerance90 at 2, 88
        /// and 89.5 pass, while 87.9 and 90.1 fail.
        /// </summary>
        public static bool Is90DegreeBend(CRevProductElement bendElem)
        {
            double bendAngle = bendElem.angle;
            double min = 90 - tolerance90;
            double max = 90;
            // The 0.00001 slack lets floating-point values at either end of the range pass, for
            // example 87.999999.
            if (Math.Abs(bendAngle - min) < 0.00001 || Math.Abs(bendAngle - max) < 0.00001)
            {
                return true;
            }
            else if (bendAngle > min && bendAngle < max)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the same test as Is90DegreeBend, for angles from 43 to 45.
        /// </summary>
        public static bool Is45DegreeBend(CRevProductElement bendElem)
        {

            double bendAngle = bendElem.angle;
            double min = 45 - tolerance45;
            double max = 45;
            if (Math.Abs(bendAngle - min) < 0.00001 || Math.Abs(bendAngle - max) < 0.00001)
            {
                return true;
            }
            else if (bendAngle > min && bendAngle < max)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the same test for angles from 30 minus tolerance30 up to 30, that is 28.6666 to 30.
        /// </summary>
        public static bool Is30DegreeBend(CRevProductElement bendElem)
        {

            double bendAngle = bendElem.angle;
            double min = 30 - tolerance30;
            double max = 30;
            if (Math.Abs(bendAngle - min) < 0.00001 || Math.Abs(bendAngle - max) < 0.00001)
            {
                return true;
            }
            else if (bendAngle > min && bendAngle < max)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Maps each scenario to the angle that its picked elbows must have. The three
        /// 90-to-smaller scenarios need a 90 elbow, replace2x45To90 needs a 45 and replace3x30To90
        /// needs a 30. Any other scenario, such as none, returns false.
        /// </summary>
        public static bool IsBendAllowed(CRevProductElement bendElem, ReplacementScenario scenario)
        {
            if (scenario == ReplacementScenario.replace90To2x45AndPipe || scenario == ReplacementScenario.replace90To2x45 || scenario == ReplacementScenario.replace90To3x30)
            {
                if (Is90DegreeBend(bendElem) == true)
                {
                    return true;
                }
            }
            else if (scenario == ReplacementScenario.replace2x45To90)
            {
                if (Is45DegreeBend(bendElem) == true)
                {
                    return true;
                }
            }
            else if (scenario == ReplacementScenario.replace3x30To90)
            {
                if (Is30DegreeBend(bendElem) == true)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gathers the elbows attached directly to the end connectors of part. Only pipe-fitting
        /// neighbours whose isElbow is true are kept. The owner matching ignoreId is skipped, which
        /// stops a walk from stepping back to where it came from.
        /// </summary>
        public static List<CRevProductElement> GetNeighbourBends(CRevDetailedElement part, ElementId ignoreId)
        {
            List<CRevProductElement> bends = new List<CRevProductElement>();

            foreach (var conn in part.endConnectors)
            {
                var neig = conn.neighbour();
                if (neig != null)
                {
                    if (ignoreId != null && ignoreId == neig.ownerElemId)
                    {
                        continue;
                    }
                    if (neig.ownerCategory64 == (long)BuiltInCategory.OST_PipeFitting)// pipe fitting
                    {
                        CRevProductElement fitting = new CRevProductElement(neig.owner);
                        if (fitting.isElbow())
                        {
                            bends.Add(fitting);
                        }
                    }

                }
            }
            return bends;
        }

        /// <summary>
        /// For the 90-degree scenarios, each allowed elbow becomes its own one-elbow group and no
        /// neighbours are looked at. Every other scenario is grouped by FindPairs: groups of two
        /// for replace2x45To90, and groups of three for anything else.
        /// </summary>
        public static List<ChangedBendData> SolvePairs(List<Element> elems, ReplacementScenario scenario, double pipeLengthThreshold, CRevOperationResult result)
        {
            List<ChangedBendData> pairs = new List<ChangedBendData>();
            if (scenario == ReplacementScenario.replace90To2x45AndPipe || scenario == ReplacementScenario.replace90To2x45
                || scenario == ReplacementScenario.replace90To3x30)
            {
                foreach (Element elem in elems)
                {
                    CRevProductElement bendElem = new CRevProductElement(elem);
                    ChangedBendData resultData = null;
                    if (IsBendAllowed(bendElem, scenario) == true)
                    {
                        resultData = new ChangedBendData(bendElem, null, null);
                    }
                    if (resultData != null)
                    {
                        pairs.Add(resultData);
                    }
                }
                return pairs;
            }
            else
            {
                // Starts at 3, so every scenario that reaches this branch except replace2x45To90
                // is grouped in threes, including none.
                int bendCount = 3;
                if (scenario == ReplacementScenario.replace2x45To90)
                {
                    bendCount = 2;
                }
                return FindPairs(elems, pipeLengthThreshold, bendCount, result);
            }
        }

        /// <summary>
        /// Greedily groups the selected elbows of the matching angle into sets of bendCount. Each
        /// unvisited elbow seeds a group. Neighbouring elbows are added either directly, including
        /// those one step further, or across one pipe per end connector. Complete groups that pass
        /// IsValid are returned. Messages gathered for a group that has the wrong count go into
        /// result.
        /// </summary>
        public static List<ChangedBendData> FindPairs(List<Element> elems, double pipeLengthThreshold, int bendCount, CRevOperationResult result)
        {
            List<ChangedBendData> foundPairs = new List<ChangedBendData>();
            // elemIds limits groups to the user's selection. checkedElems makes each elbow join at
            // most one group, and an elbow stays consumed even when its group is later rejected.
            HashSet<ElementId> elemIds = elems.Select(e => e.Id).ToHashSet();
            HashSet<ElementId> checkedElems = new HashSet<ElementId>();
            foreach (var elem in elems)
            {

                // A fresh errors collection for each seed, so that only messages from an
                // incomplete group reach result.
                CRevOperationResult errors = new CRevOperationResult();
                CRevProductElement bendElem = new CRevProductElement(elem);
                if (bendCount == 2)
                {
                    if (Is45DegreeBend(bendElem) == false)
                    {
                        continue;
                    }
                }
                else if (bendCount == 3)
                {
                    if (Is30DegreeBend(bendElem) == false)
                    {
                        continue;
                    }
                }
                if (checkedElems.Contains(bendElem.ElemID) == false)
                {
                    ChangedBendData bendData = new ChangedBendData();
                    if (elemIds.Contains(bendElem.ElemID) && checkedElems.Contains(bendElem.ElemID) == false)
                    {
                        checkedElems.Add(bendElem.ElemID);
                        bendData.AddBend(bendElem);
                    }
                    // Elbows joined directly to the seed are added, and so are their own elbow
                    // neighbours, with the seed excluded. This covers a chain of three, for
                    // example A-B-C seeded at A. This branch checks neither angle nor pipe length,
                    // and it leaves validation to IsValid.
                    List<CRevProductElement> b = GetNeighbourBends(bendElem, null);
                    if (b.Count > 0)
                    {
                        foreach (CRevProductElement bend in b)
                        {
                            if (elemIds.Contains(bend.ElemID) && checkedElems.Contains(bend.ElemID) == false)
                            {
                                checkedElems.Add(bend.ElemID);
                                bendData.AddBend(bend);
                            }
                            List<CRevProductElement> bends = GetNeighbourBends(bend, bendElem.ElemID);
                            foreach (CRevProductElement bend2 in bends)
                            {

                                if (elemIds.Contains(bend2.ElemID) && checkedElems.Contains(bend2.ElemID) == false)
                                {
                                    checkedElems.Add(bend2.ElemID);
                                    bendData.AddBend(bend2);
                                }
                            }
                        }
                    }
                    else
                    {
                        // No elbow touches the seed directly, so the walk crosses the pipe on each
                        // end connector to find elbows on its far side.
                        foreach (var connector in bendElem.endConnectors)
                        {
                            if (bendCount == 2 && bendData.elbow1 != null && bendData.elbow2 != null)
                            {
                                break;
                            }
                            CRevCurveElement curveElem = CRevCurveElement.neighbourCurve(connector);
                            if (curveElem == null)
                            {
                                // A connector without a neighbouring pipe ends the scan, so any
                                // connectors after it are not examined.
                                break;
                            }
                            List<CRevProductElement> bends = GetNeighbourBends(curveElem, bendElem.ElemID);
                            foreach (CRevProductElement bend in bends)
                            {
                                if (bendCount == 2)
                                {
                                    if (Is45DegreeBend(bend) == false)
                                    {
                                        continue;
                                    }
                                }
                                else if (bendCount == 3)
                                {
                                    if (Is30DegreeBend(bend) == false)
                                    {
                                        continue;
                                    }
                                }
                                if (elemIds.Contains(bend.ElemID) && checkedElems.Contains(bend.ElemID) == false)
                                {
                                    // The pipe's length_mm may exceed pipeLengthThreshold by at
                                    // most 0.0001, so a pipe exactly at the threshold is accepted.
                                    // A longer pipe adds a warning and that elbow is skipped.
                                    if (curveElem.length_mm - pipeLengthThreshold > 0.0001)
                                    {
                                        errors.addResultMessage(CRevString.localStr(75812, "Pipe between bends is too long."),
                                    75812, CRevResultMessage.ResultType.vwTypeWarning, curveElem.element);
                                        continue;
                                    }
                                    else
                                    {
                                        // Each far-side elbow is checked pairwise against the seed
                                        // before it joins, so an elbow that fails the check stays
                                        // unvisited for later seeds.
                                        if (IsValidBends(bendElem, bend, null, errors) == false)
                                        {
                                            continue;
                                        }
                                        checkedElems.Add(bend.ElemID);
                                        bendData.AddBend(bend);
                                    }
                                }
                            }
                        }
                    }
                    // A group is kept only when it holds exactly bendCount elbows and passes
                    // IsValid. A full group that fails IsValid keeps its messages in its own
                    // result, not in result.
                    if (bendCount == 2 && bendData.elbow1 != null && bendData.elbow2 != null && bendData.elbow3 == null)
                    {
                        if (bendData.IsValid())
                        {
                            foundPairs.Add(bendData);
                        }
                    }
                    else if (bendCount == 3 && bendData.elbow1 != null && bendData.elbow2 != null && bendData.elbow3 != null)
                    {
                        if (bendData.IsValid())
                        {
                            foundPairs.Add(bendData);
                        }
                    }
                    else
                    {
                        result.append(errors);
                    }

                }
            }
            return foundPairs;
        }

        /// <summary>
        /// Finds the outer pipes and the connecting pipe of a group of elbows by counting how often
        /// each neighbouring part appears. Always returns true. The bends must have at least two
        /// distinct neighbouring parts, because the fallback branch indexes the first two ids.
        /// </summary>
        public static bool GetNeigbourParts(Document doc, List<CRevProductElement> bendElems, out CRevCurveElement curve1, out CRevCurveElement curve2, out CRevCurveElement connectingPipe)
        {
            curve1 = null;
            curve2 = null;
            connectingPipe = null;

            List<ElementId> neighbourPipeIds = new List<ElementId>();
            List<ElementId> appearedTwicePipeIds = new List<ElementId>();
            foreach (CRevProductElement bend in bendElems)
            {
                foreach (var conn in bend.endConnectors)
                {
                    var neig = conn.neighbour(CRevNeighbourFlags.kNeighbourParts);
                    if (neig != null)
                    {
                        if (neighbourPipeIds.Contains(neig.ownerElemId) == false)
                        {

                            neighbourPipeIds.Add(neig.ownerElemId);
                        }
                        else
                        {
                            appearedTwicePipeIds.Add(neig.ownerElemId);
                        }

                    }
                }
            }
            // Example: bend1 touches pipes A and P, and bend2 touches P and B. This gives the
            // distinct ids [A, P, B], with P seen twice. P becomes connectingPipe, and A and B
            // become curve1 and curve2.
            if (neighbourPipeIds.Count == 3 && appearedTwicePipeIds.Count == 1)
            {
                neighbourPipeIds.Remove(appearedTwicePipeIds[0]);
                curve1 = new CRevCurveElement(doc, neighbourPipeIds[0]);
                curve2 = new CRevCurveElement(doc, neighbourPipeIds[1]);
                connectingPipe = new CRevCurveElement(doc, appearedTwicePipeIds[0]);
            }
            else
            {
                // Any other pattern, such as elbows joined directly, uses the first two distinct
                // neighbours as the outer curves and sets no connecting pipe.
                curve1 = new CRevCurveElement(doc, neighbourPipeIds[0]);
                curve2 = new CRevCurveElement(doc, neighbourPipeIds[1]);
                connectingPipe = null;
            }
            return true;
        }

        /// <summary>
        /// Returns the two parts connected to a single elbow, ordered so that the part on the
        /// primary connector comes first whenever the connector at index 1 is primary. Returns
        /// false unless exactly two neighbours are found.
        /// </summary>
        public static bool GetNeighourParts(CRevProductElement bendElem, out CRevConnector con1, out CRevConnector con2, out CRevCurveElement curve1, out CRevCurveElement curve2)
        {
            con1 = null;
            con2 = null;
            curve1 = null;
            curve2 = null;

            List<CRevConnector> neighbors = new List<CRevConnector>();
            int index = 0;
            bool firstIsPrimary = false;
            foreach (var conn in bendElem.endConnectors)
            {
                var neig = conn.neighbour(CRevNeighbourFlags.kNeighbourParts);
                if (neig != null)
                {
                    neighbors.Add(neig);

                }
                // firstIsPrimary is set only for the connector at index 1. That swaps the order
                // below, so con1 is always the neighbour of the primary connector in that case.
                if (conn.isPrimary() == true && index == 1)
                {
                    firstIsPrimary = true;

                }
                index++;
            }
            if (neighbors.Count != 2)
            {
                return false;
            }
            if (firstIsPrimary == true)
            {
                con1 = neighbors[1];
                con2 = neighbors[0];
            }
            else
            {
                con1 = neighbors[0];
                con2 = neighbors[1];
            }
            // The curves wrap the owners of the neighbouring connectors, that is, the pipes or
            // parts themselves.
            curve1 = new CRevCurveElement(con1.owner);
            curve2 = new CRevCurveElement(con2.owner);
            return true;
        }
        /// <summary>
        /// True when every listed elbow is an elbow neighbour of some listed elbow. For a chain
        /// A-B-C, A finds B, B finds A and C, and C finds B, so all three ids are counted. An empty
        /// list gives two zero counts and returns true.
        /// </summary>
        public static bool CheckIfBendsAreConnectedToEachOther(List<CRevProductElement> bendElems)
        {
            HashSet<ElementId> ids = bendElems.Select(e => e.ElemID).ToHashSet();
            HashSet<ElementId> connectedProduct = new HashSet<ElementId>();
            foreach (CRevProductElement bend in bendElems)
            {
                List<PartType> fittingTypes = new List<PartType>();
                fittingTypes.Add(PartType.Elbow);
                foreach (var conn in bend.endConnectors)
                {
                    List<CRevProductElement> connectedFittings = CRevProductElement.neighbourFittingsByPartType(conn, fittingTypes);
                    foreach (CRevProductElement fitting in connectedFittings)
                    {
                        if (ids.Contains(fitting.ElemID) == true && connectedProduct.Contains(fitting.ElemID) == false)
                        {
                            connectedProduct.Add(fitting.ElemID);
                        }
                    }
                }
            }
            if (connectedProduct.Count != ids.Count)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes every transition fitting attached to the elbow's end connectors. It changes the
        /// document, so the caller must have a transaction open.
        /// </summary>
        public static void DeleteNeighbourReducers(CRevProductElement bendElem)
        {
            List<PartType> reducerTypes = new List<PartType>();
            reducerTypes.Add(PartType.Transition);
            reducerTypes.Add(PartType.TransitionPiece);
            foreach (var conn in bendElem.endConnectors)
            {
                List<CRevProductElement> connectedFittings = CRevProductElement.neighbourFittingsByPartType(conn, reducerTypes);
                foreach (CRevProductElement fitting in connectedFittings)
                {
                    // The fitting is disconnected before Delete, so that its connections are
                    // released first.
                    fitting.disconnect();
                    fitting.OwnerDocument.Delete(fitting.ElemID);
                }
            }
        }
        /// <summary>
        /// Limits picking to piping elbows on domestic hot or cold water systems with two connected
        /// piping connectors. matchExactly is false, so "2" is not an exact count. The angle
        /// conditions depend on the scenario, and none accepts all three angles.
        /// </summary>
        public static void SetSelectionFilters(CRevSelection selection, ReplacementScenario scenario)
        {
            selection.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_PipeFitting));
            selection.filter.addRule(new CRevFittingTypeFilterRule(PartType.Elbow));
            var exactConnectors = new CRevConnectorCountFilterRule(2, CRevConnectionState.kConnected);
            exactConnectors.matchExactly = false;
            exactConnectors.connectorDomain = Domain.DomainPiping;
            selection.filter.addRule(exactConnectors);

            var systemFilter = new CRevSystemClassificationFilterRule();

            systemFilter.addCondition(MEPSystemClassification.DomesticHotWater);
            systemFilter.addCondition(MEPSystemClassification.DomesticColdWater);
            selection.filter.addRule(systemFilter);

            var angleFilter = new CRevFittingAngleFilterRule();

            // Each condition reuses the tolerance field of the matching Is90DegreeBend,
            // Is45DegreeBend or Is30DegreeBend test, in the below direction. Picking and the later
            // checks therefore agree on the angle range.
            if (scenario == ReplacementScenario.none || scenario == ReplacementScenario.replace90To2x45AndPipe || scenario == ReplacementScenario.replace90To2x45
                || scenario == ReplacementScenario.replace90To3x30)
            {
                angleFilter.addCondition(90, tolerance90, AngleToleranceDirection.below);
            }

            if (scenario == ReplacementScenario.none || scenario == ReplacementScenario.replace2x45To90)
            {
                angleFilter.addCondition(45, tolerance45, AngleToleranceDirection.below);
            }

            if (scenario == ReplacementScenario.none || scenario == ReplacementScenario.replace3x30To90)
            {
                angleFilter.addCondition(30, tolerance30, AngleToleranceDirection.below);
            }


            selection.filter.addRule(angleFilter);
        }
        /// <summary>
        /// Checks that two or three elbows can stand in for one 90-degree turn. Their normals must
        /// be parallel within 0.1, and the outer connectors of the two end elbows must turn 90
        /// degrees, give or take twice tolerance45. Plane mismatches are added to errors as
        /// warnings. The other failures are only traced.
        /// </summary>
        public static bool IsValidBends(CRevProductElement bendElem, CRevProductElement bendElem2, CRevProductElement bendElem3, CRevOperationResult errors)
        {
            // A plane mismatch flags both elbows, so the user sees which two disagree.
            if (CRevGeomUtils.areParallel(bendElem.normal, bendElem2.normal, 0.1) == false)
            {
                MTrace.WriteLine(MTrace.Error, "Bends normals are not parallel.");
                errors.addResultMessage(CRevString.localStr(75832, "Associated bends connectors must be on the same drawing plane."), 75832, CRevResultMessage.ResultType.vwTypeWarning, bendElem.element);
                errors.addResultMessage(CRevString.localStr(75832, "Associated bends connectors must be on the same drawing plane."), 75832, CRevResultMessage.ResultType.vwTypeWarning, bendElem2.element);
                return false;
            }
            CRevConnector connector = null;
            CRevConnector connector2 = null;
            if (bendElem3 != null)
            {
                if (CRevGeomUtils.areParallel(bendElem.normal, bendElem3.normal, 0.1) == false)
                {
                    MTrace.WriteLine(MTrace.Error, "Bends normals are not parallel.");
                    errors.addResultMessage(CRevString.localStr(75832, "Associated bends connectors must be on the same drawing plane."), 75832, CRevResultMessage.ResultType.vwTypeWarning, bendElem3.element);
                    return false;
                }
                // In a group of three, the end elbows are the ones with exactly one neighbour
                // inside the group, and the middle elbow has two.
                List<CRevProductElement> centerBends = new List<CRevProductElement>();
                centerBends.Add(bendElem);
                centerBends.Add(bendElem2);
                centerBends.Add(bendElem3);
                HashSet<ElementId> ids = new HashSet<ElementId>();
                ids.Add(bendElem.ElemID);
                ids.Add(bendElem2.ElemID);
                ids.Add(bendElem3.ElemID);

                List<CRevProductElement> twoCenterBends = new List<CRevProductElement>();
                foreach (CRevProductElement bend in centerBends)
                {
                    List<Element> neigbors = bend.neighbourElements(-1);
                    if (neigbors != null)
                    {
                        List<Element> neighbActual = neigbors.Where(e => ids.Contains(e.Id)).ToList();
                        if (neighbActual.Count == 1)
                        {
                            twoCenterBends.Add(bend);
                        }

                    }
                }

                // If the neighbour count does not give exactly two end elbows, both connectors
                // stay null and the final check rejects the group.
                if (twoCenterBends.Count == 2)
                {
                    // The end elbow's connector farthest from the other elbow is its outer one.
                    // The other elbow's connector farthest from that point is the second outer
                    // one.
                    connector = twoCenterBends[0].endConnectors.farthestConnector(twoCenterBends[1].endConnectors.connectorAt(0).connector.Origin);
                    if (connector == null)
                    {
                        return false;
                    }

                    connector2 = twoCenterBends[1].endConnectors.farthestConnector(connector.connector.Origin);
                    if (connector2 == null)
                    {
                        return false;
                    }
                }
            }
            else
            {
                connector = bendElem.endConnectors.farthestConnector(bendElem2.endConnectors.connectorAt(0).connector.Origin);
                if (connector == null)
                {
                    return false;
                }

                connector2 = bendElem2.endConnectors.farthestConnector(connector.connector.Origin);
                if (connector2 == null)
                {
                    return false;
                }
            }
            if (connector != null && connector2 != null)
            {

                // The second direction is negated so that two outer connectors that continue one
                // straight run measure as 0 degrees. A full quarter turn reads about 90 degrees.
                double angle = connector.direction.AngleTo(connector2.direction.Negate());
                double angleDeg = UnitUtils.ConvertFromInternalUnits(angle, UnitTypeId.Degrees);
                // With tolerance45 at 2, this allows 4 degrees either way. An angle of 88 or 94
                // passes, and 95 fails. The first test also accepts floating-point values just
                // under 86.
                double downTolerance = tolerance45 * 2;
                if (Math.Abs(angleDeg - (90 - downTolerance)) < 0.0001)
                {
                    return true;
                }
                else if (Math.Abs(angleDeg - 90) > downTolerance)
                {
                    MTrace.WriteLine(MTrace.Error, "Bends doesn't create almost 90 degree angle.");
                    return false;
                }
            }
            else
            {
                MTrace.WriteLine(MTrace.Error, "Bends doesn't create almost 90 degree angle.");
                return false;
            }
            return true;
        }
    }
}
