/*
 * Replaces pipe elbows in a Revit document: one elbow becomes two or three smaller ones, with or
 * without a straight pipe between them, or a chain of two or three elbows becomes one. Replace
 * walks the list, skips any set with a non-editable element, and runs each replacement in its own
 * transaction inside one transaction group. A failed replacement rolls back only its own
 * transaction, and the group is assimilated at the end. The split methods build the new elbows
 * with ConnectWithBend, then move the outer pipes to fit with ConnectAndAdjustCurves. The merge
 * methods instead let the outer pipes create one elbow between themselves.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Common;
using Document = Autodesk.Revit.DB.Document;
using FittingType = Autodesk.Revit.DB.FamilySymbol;

namespace Welvidor.BelviLix.Utils
{
    /// <summary>
    /// Holds no state except the target document, so one instance can run several Replace calls on
    /// the same document.
    /// </summary>
    public class BendChanger
    {

        public BendChanger(Document doc)
        {
            Document = doc;
        }

        /// <summary>
        /// Every element creation, regeneration and deletion in the private methods runs against
        /// this document, so it must be set before Replace is called.
        /// </summary>
        public Document Document
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the collected messages rather than throwing, so one failing bend set does not
        /// stop the rest. isCanceled is true only when the user cancels from the progress bar. In
        /// that case the whole group is rolled back and sets already committed are undone as well.
        /// </summary>
        public CRevOperationResult Replace(ReplacementScenario scenario, List<ChangedBendData> bendList, int pipeLength, int pipeLengthThreshold, out bool isCanceled)
        {
            isCanceled = false;
            using (var exProgress = new CProgressBarWithDelay())
            {
                // The range is the list count plus one, so the bar never reaches its end during
                // the loop.
                exProgress.start(0, bendList.Count + 1, CRevString.localStr(75818, "Drainage Bend Converter"), CRevString.localStr(69643, "Updating project..."), true, 2, 60);
                CRevOperationResult oResult = new CRevOperationResult();
                // Grouping the per-bend transactions lets a cancel undo all of them, and
                // Assimilate later merges them into one undo step.
                using (TransactionGroup oTransGroup = new TransactionGroup(Document, CRevString.localStr(75808, "Bend converted")))
                {
                    oTransGroup.Start();
                    CRevResolveError resolvError = new CRevResolveError();

                    foreach (ChangedBendData data in bendList)
                    {
                        // The three elements are taken as elbow1, elbow2, elbow3 and passed on in
                        // that order. The split scenarios use only the first. The merge scenarios
                        // use the first two, or all three.
                        var bend1 = data.elbow1;
                        var bend3 = data.elbow2;
                        var bend2 = data.elbow3;

                        // Any non-editable element skips the whole set with no transaction
                        // started, and the progress bar is not stepped for it.
                        if (CheckPermissionError(bend1, bend3, bend2, oResult)) 
                        {
                            continue;
                        }


                        // Each set gets its own transaction, so a failed replacement can be undone
                        // without touching the sets done before it.
                        using (CRevCustomTransactionAlsoRollback oTrans = new CRevCustomTransactionAlsoRollback(resolvError, Document, CRevString.localStr(75808, "Bend converted")))
                        {
                            oTrans.silentMode = true;
                            oTrans.hideUnignorableErrors = true;

                            oTrans.Start();

                            // Stays false for any scenario not matched below, so an unknown
                            // scenario rolls back its transaction and changes nothing.
                            bool replaceSuccedeed = false;
                            if (scenario == ReplacementScenario.replace90To2x45AndPipe)
                            {
                                replaceSuccedeed = Replace90BendTo2x45bendAndPipe(bend1, pipeLength, false, oResult);
                            }
                            else if (scenario == ReplacementScenario.replace90To2x45)
                            {
                                // The zero length is ignored here because withOutPipe is true.
                                replaceSuccedeed = Replace90BendTo2x45bendAndPipe(bend1, 0, true, oResult);
                            }
                            else if (scenario == ReplacementScenario.replace90To3x30)
                            {
                                replaceSuccedeed = Replace90BendTo3x30(bend1, oResult);
                            }
                            else if (scenario == ReplacementScenario.replace2x45To90)
                            {
                                List<CRevProductElement> bends = new List<CRevProductElement>();
                                bends.Add(bend1);
                                bends.Add(bend3);
                                replaceSuccedeed = Replace2x45To90(bends, pipeLengthThreshold, oResult);
                            }
                            else if (scenario == ReplacementScenario.replace3x30To90)
                            {
                                List<CRevProductElement> bends = new List<CRevProductElement>();
                                bends.Add(bend1);
                                bends.Add(bend3);
                                bends.Add(bend2);
                                replaceSuccedeed = Replace3x30To90(bends, oResult);
                            }

                            // The replace methods return false after partial edits, such as new
                            // elbows already created or reducers deleted, and this rollback is
                            // what undoes those edits.
                            if (replaceSuccedeed)
                            {
                                if (oTrans.Commit() != TransactionStatus.Committed)
                                {
                                    MTrace.WriteLine(MTrace.Error, "Transaction commit failed.");
                                }
                            }
                            else 
                            {
                                if (oTrans.RollBack() != TransactionStatus.RolledBack)
                                {
                                    MTrace.WriteLine(MTrace.Error, "Transaction rollback failed.");
                                }
                            }

                            // show progress
                            if (!exProgress.step())
                            {
                                isCanceled = true;
                                oTransGroup.RollBack();
                                return oResult;
                            }
                        }
                    }
                    oTransGroup.Assimilate();
                }
                return oResult;
            }
        }

        /// <summary>
        /// Checks every non-null element instead of stopping at the first, so each element the user
        /// cannot edit gets its own error message. Null elements are skipped. This lets the split
        /// scenarios pass unused slots without errors.
        /// </summary>
        private bool CheckPermissionError(CRevProductElement bendElem, CRevProductElement bendElem2, CRevProductElement bendElem3, CRevOperationResult result) 
        {
            bool found = false;
            if (bendElem != null && !bendElem.PermissionToEdit)
            {
                result.addResultMessage(CRevString.localStr(11078, "No permission to edit this element"), 75814,
                                                    CRevResultMessage.ResultType.Error, bendElem.element);
                found = true;
            }
            if (bendElem2 != null && !bendElem2.PermissionToEdit)
            {
                result.addResultMessage(CRevString.localStr(11078, "No permission to edit this element"), 75814,
                                                    CRevResultMessage.ResultType.Error, bendElem2.element);
                found = true;
            }
            if (bendElem3 != null && !bendElem3.PermissionToEdit)
            {
                result.addResultMessage(CRevString.localStr(11078, "No permission to edit this element"), 75814,
                                                    CRevResultMessage.ResultType.Error, bendElem3.element);
                found = true;
            }
            return found;
        }

        /// <summary>
        /// Splits one elbow into two elbows, each with half its angle, chained from the first
        /// neighbour connector. When withOutPipe is false, a straight pipe of pipeLength_mm is put
        /// between them. The outer pipes are then adjusted to meet the new chain, and the old elbow
        /// is deleted only after that succeeds.
        /// </summary>
        private bool Replace90BendTo2x45bendAndPipe(CRevProductElement bendElem, double pipeLength_mm, bool withOutPipe, CRevOperationResult result)
        {
            CRevConnector conn1;
            CRevConnector conn2;
            CRevCurveElement pipe1;
            CRevCurveElement pipe2;
            //Get the neighbours that are connected to the bend
            if (!BendChangerUtils.GetNeighourParts(bendElem, out conn1, out conn2, out pipe1, out pipe2))
            {
                result.addResultMessage(CRevString.localStr(75814, "Bend neigbour segments not found."), 75814,
                                       CRevResultMessage.ResultType.Error, bendElem.element);
                return false;
            }

            // Delete attachments
            BendChangerUtils.DeleteNeighbourReducers(bendElem);
            
            // The elbow family comes from the routing preferences of the first neighbour pipe's
            // type, for the size of its connector.
            FittingType type = pipe1.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows, conn1.size);
            if (type == null) 
            {
                result.addResultMessage(CRevString.localStr(878, "Could not find a matching Elbow. Please check the routing preferences of the used type."), 1, CRevResultMessage.ResultType.Error, pipe1.element);
                return false;
            }
            FamilySymbol fs = (FamilySymbol)type;
            // A 90 degree elbow gives two 45 degree elbows.
            double newBendAngle = bendElem.angle / 2;
            // Create new 45 bend
            CRevProductElement bend1 = ConnectWithBend(conn1, fs, pipe1.level, bendElem, newBendAngle);            
            if (bend1 == null)
            {
                result.addResultMessage(CRevString.localStr(75816, "Bend creation failed."), 75814,
                                        CRevResultMessage.ResultType.Error, bendElem.element);
                return false;
            }

            // The connectors are told apart by distance to the first neighbour connector. The near
            // one will face pipe1 and the far one carries the chain on.
            CRevConnector bend1Conn1 = bend1.endConnectors.nearestConnector(conn1.connector.Origin);
            CRevConnector bend1Conn2 = bend1.endConnectors.farthestConnector(conn1.connector.Origin);
            CRevProductElement bend2 = ConnectWithBend(bend1Conn2, fs, pipe1.level, bendElem, newBendAngle);
            if (bend2 == null)
            {
                result.addResultMessage(CRevString.localStr(75816, "Bend creation failed."), 75814,
                                        CRevResultMessage.ResultType.Error, bendElem.element);
                return false;
            }
            // Here the far connector, measured from the joint between the two elbows, is bend2's
            // outer end, which will meet pipe2.
            CRevConnector bend2Conn1 = bend2.endConnectors.farthestConnector(bend1Conn2.connector.Origin);
            CRevConnector bend2Conn2 = bend2.endConnectors.nearestConnector(bend1Conn2.connector.Origin);
             
            CRevCurveElement newPipe = null;
            if (!withOutPipe)
            {
                // The new pipe takes the size of the original elbow's first connector, not that of
                // the neighbour pipe.
                DimensionData orignalSize = bendElem.endConnectors.connectorAt(0).size;
                // Disconnect
                bend2Conn2.disconnect();

                // The pipe runs from bend1's outer joint along that connector's direction for the
                // requested length, converted from millimetres to internal units. For example, 100
                // mm becomes about 0.328 feet.
                XYZ end = CRevGeomUtils.move(bend1Conn2.connector.Origin, bend1Conn2.direction, UnitUtils.ConvertToInternalUnits(pipeLength_mm, UnitTypeId.Millimeters));
                MEPSystem pipe1System = pipe1.mepCurve.MEPSystem;
                // The pipe uses pipe1's type and level, and pipe1's system type when pipe1 belongs
                // to a system.
                newPipe = CRevCurveElement.createNewCurve(pipe1.curveType.curveType, pipe1.level.Id, pipe1System?.GetTypeId(), bend1Conn2.connector.Origin, end);

                foreach (CRevConnector c in newPipe.endConnectors)
                {
                    c.size = orignalSize;
                }

                CRevConnector pipeConn1 = newPipe.endConnectors.nearestConnector(bend1Conn2.connector.Origin);
                if (pipeConn1 != null)
                {
                    // bend1's joint is placed on the pipe start and bend2's joint on the pipe end,
                    // so the straight pipe sits between them.
                    bend1Conn2.moveTo(pipeConn1.connector.Origin);
                    pipeConn1.connector.ConnectTo(bend1Conn2.connector);
                }

                CRevConnector pipeConn2 = newPipe.endConnectors.farthestConnector(bend1Conn2.connector.Origin);
                if (pipeConn2 != null)
                {
                    bend2Conn2.moveTo(pipeConn2.connector.Origin);
                    pipeConn2.connector.ConnectTo(bend2Conn2.connector);
                }
            }
            
            // bend2 may have moved when its joint was placed on the pipe end, so its outer
            // connector is refreshed before its origin is used to adjust the curves.
            bend2Conn1.refresh(Document);
            // The new pipe is passed along so it moves by the same offset as the elbows when pipe1
            // is shifted.
            if (!ConnectAndAdjustCurves(conn1, conn2, bend1Conn1, bend2Conn1, pipe1, pipe2, newPipe))
            {
                result.addResultMessage(CRevString.localStr(75810, "There are not enough space to change bend."), 75810,
                                        CRevResultMessage.ResultType.Error, bendElem.element);
                return false;
            }
            Document.Delete(bendElem.ElemID);
            return true;
        }

        /// <summary>
        /// Works like the two-elbow split, but chains three elbows, each a third of the original
        /// angle (90 gives 30), with no pipe in between. The outer connectors of the first and
        /// third elbows are then joined to the neighbour pipes.
        /// </summary>
        private bool Replace90BendTo3x30(CRevProductElement bendElem, CRevOperationResult result)
        {
            CRevConnector conn1, conn2;
            CRevCurveElement pipe1, pipe2;
            //Get the neighbours that are connected to the bend
            if (!BendChangerUtils.GetNeighourParts(bendElem, out conn1, out conn2, out pipe1, out pipe2))
            {
                result.addResultMessage(CRevString.localStr(75814, "Bend neigbour segments not found."), 75814,
                                       CRevResultMessage.ResultType.Error, bendElem.element);
                return false;
            }
            // Delete attachments
            BendChangerUtils.DeleteNeighbourReducers(bendElem);

            FittingType type = pipe1.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows, conn1.size);
            if (type == null)
            {
                result.addResultMessage(CRevString.localStr(878, "Could not find a matching Elbow. Please check the routing preferences of the used type."), 1, CRevResultMessage.ResultType.Error, pipe1.element);
                return false;
            }
            FamilySymbol fs = (FamilySymbol)type;
            double newBendAngle = bendElem.angle / 3;
            // Create new 3 bends
            CRevProductElement bend1 = ConnectWithBend(conn1, fs, pipe1.level, bendElem, newBendAngle);
            if (bend1 == null)
            {
                result.addResultMessage(CRevString.localStr(75816, "Bend creation failed"), 75814,
                                        CRevResultMessage.ResultType.Error, bendElem.element);
                return false;
            }

            CRevConnector bend1Conn1 = bend1.endConnectors.nearestConnector(conn1.connector.Origin);
            CRevConnector bend1Conn2 = bend1.endConnectors.farthestConnector(conn1.connector.Origin);
            CRevProductElement bend2 = ConnectWithBend(bend1Conn2, fs, pipe1.level, bendElem, newBendAngle);
            if (bend2 == null)
            {
                result.addResultMessage(CRevString.localStr(75816, "Bend creation failed"), 75814,
                                        CRevResultMessage.ResultType.Error, bendElem.element);
                return false;
            }

            // The second elbow's outer end is found as the connector farthest from its joint with
            // the first elbow.
            CRevConnector bend2Conn2 = bend2.endConnectors.farthestConnector(bend1Conn2.connector.Origin);
            CRevProductElement bend3 = ConnectWithBend(bend2Conn2, fs, pipe1.level, bendElem, newBendAngle);
            if (bend3 == null)
            {
                result.addResultMessage(CRevString.localStr(75816, "Bend creation failed"), 75814,
                                        CRevResultMessage.ResultType.Error, bendElem.element);
                return false;
            }

            // The document is regenerated and bend3 refreshed, so its connector positions reflect
            // the rotation done in ConnectWithBend before they are read.
            Document.Regenerate();
            bend3.refresh();
            CRevConnector bend3Conn1 = bend3.endConnectors.nearestConnector(bend2Conn2.connector.Origin);
            CRevConnector bend3Conn2 = bend3.endConnectors.farthestConnector(bend2Conn2.connector.Origin);

            if (!ConnectAndAdjustCurves(conn1, conn2, bend1Conn1, bend3Conn2, pipe1, pipe2, null))
            {
                result.addResultMessage(CRevString.localStr(75810, "There are not enough space to change bend."), 75810,
                                        CRevResultMessage.ResultType.Error, bendElem.element);
                return false;
            }
            Document.Delete(bendElem.ElemID);
            return true;
        }

        /// <summary>
        /// Merges two elbows into one by deleting them, and the pipe between them if there is one,
        /// then letting the two outer pipes create one elbow. Returns false with no message when
        /// the count is not two, or when the elbows have no pipe between them and are not connected
        /// to each other.
        /// </summary>
        private bool Replace2x45To90(List<CRevProductElement> bendElems, double pipeLegthThreshold, CRevOperationResult result)
        {
            //The expectation is that both bends have at least one neighbour connected.
            if (bendElems.Count != 2 || bendElems.Count == 0)
            {
                return false;
            }

            CRevCurveElement pipe1;
            CRevCurveElement pipe2;
            CRevCurveElement neighbourConnectionPipe;
            // Besides the outer pipes, this finds the pipe between the two elbows. It is null when
            // the elbows touch directly.
            if (!BendChangerUtils.GetNeigbourParts(Document, bendElems, out pipe1, out pipe2, out neighbourConnectionPipe))
            {
                foreach (var bend in bendElems)
                {
                    result.addResultMessage(CRevString.localStr(75814, "Bend neigbour segments not found."), 75814,
                                             CRevResultMessage.ResultType.Error, bend.element);
                }
                
                return false;
            }
            // The check allows a tolerance of 0.0001 mm over the threshold. With a threshold of
            // 100, a 100.00005 mm pipe passes and a 100.001 mm pipe is rejected.
            if (neighbourConnectionPipe != null && neighbourConnectionPipe.length_mm - pipeLegthThreshold > 0.0001) 
            {
                result.addResultMessage(CRevString.localStr(75812, "Pipe between bends is too long."), 75812, 
                                         CRevResultMessage.ResultType.Error, neighbourConnectionPipe.element);
                return false;
            }
            if (neighbourConnectionPipe == null && !BendChangerUtils.CheckIfBendsAreConnectedToEachOther(bendElems))
            {
                return false;
            }

            // The new elbow will take the size of connector 0 of the first elbow that is checked.
            DimensionData bendSize = null;
            foreach (var bends in bendElems)
            {
                BendChangerUtils.DeleteNeighbourReducers(bends);
                if (bendSize == null)
                    bendSize = bends.endConnectors.connectorAt(0).size;

                // Disconnect outher neigbours, neighbourConnectionPipe will be deleted.
                bends.disconnect();
            }
            if (neighbourConnectionPipe != null) 
            {
                //New 90 bend will be created inside the pipes.
                Document.Delete(neighbourConnectionPipe.ElemID);
            }
            
            // When either outer pipe is missing, no new elbow is made, but the old elbows are
            // still deleted and true is returned.
            if (pipe1 != null && pipe2 != null)
            {
                pipe1.refresh();
                pipe2.refresh();

                // The elbow is created by the pipes, which may change their lengths, so they are
                // refreshed first to work from current geometry.
                var newBend = pipe1.connectWithElbow(pipe2);
                if (newBend != null && bendSize != null)
                {
                    foreach (CRevConnector c in newBend.endConnectors)
                    {
                        // Apply size afte creation.
                        if (!c.size.Equals(bendSize))
                        {
                            c.size = bendSize;
                        }
                    }
                }
                else
                {
                    foreach (var bend in bendElems)
                    {
                        result.addResultMessage(CRevString.localStr(75816, "Bend creation failed."), 75816,
                                                 CRevResultMessage.ResultType.Error, bend.element);
                    }
                    return false;
                }

                // A pipe whose direction flipped while being trimmed to the new elbow means the
                // single elbow did not fit, so the replacement is rejected and rolled back by the
                // caller.
                if (pipe1.hasModifiedOppositeDirection || pipe2.hasModifiedOppositeDirection)
                {
                    foreach (var bend in bendElems)
                    {
                        result.addResultMessage(CRevString.localStr(75810, "There are not enough space to change bend."), 75810,
                                                 CRevResultMessage.ResultType.Error, bend.element);
                    }
                    return false;
                }
            }

            // The old elbows are deleted only after the new elbow has been checked.
            foreach (var bend in bendElems)
            {
                Document.Delete(bend.ElemID);
            }

            return true;
        }

        /// <summary>
        /// Merges three elbows into one. Unlike the two-elbow merge, it first requires the three
        /// elbows to be connected to each other, and it finds the outer pipes from the first elbow
        /// in the list only. It then follows the same disconnect, create, resize and check steps.
        /// </summary>
        private bool Replace3x30To90(List<CRevProductElement> bendElems, CRevOperationResult result)
        {
            //The expectation is that third bend has at least one neigbour connected.
            if (bendElems.Count != 3 || bendElems.Count == 0)
            {
                return false;
            }

            // Fails with no message when the chain is broken.
            if (!BendChangerUtils.CheckIfBendsAreConnectedToEachOther(bendElems))
            {
                return false;
            }

            CRevConnector con1, con2;
            CRevCurveElement pipe1, pipe2;
            //Get the neighbours that are connected to the bends
            if (!BendChangerUtils.GetNeighourParts(bendElems[0], out con1, out con2, out pipe1, out pipe2))
            {
                foreach (var elem in bendElems)
                {
                    result.addResultMessage(CRevString.localStr(75814, "Bend neigbour segments not found."), 75814,
                                             CRevResultMessage.ResultType.Error, elem.element);
                }
                return false;
            }

            // The size comes from connector 0 of the first elbow, as in the two-elbow merge.
            DimensionData bendSize = null;
            foreach (var bends in bendElems)
            {
                BendChangerUtils.DeleteNeighbourReducers(bends);
                if (bendSize == null)
                    bendSize = bends.endConnectors.connectorAt(0).size;

                // Disconnect outher neigbours.
                bends.disconnect();
            }

            if (pipe1 != null && pipe2 != null)
            {
                pipe1.refresh();
                pipe2.refresh();

                // There is no pipe between the elbows to delete, so the outer pipes are joined
                // directly once every elbow is disconnected.
                var newBend = pipe1.connectWithElbow(pipe2);
                if (newBend != null && bendSize != null)
                {
                    foreach (CRevConnector c in newBend.endConnectors)
                    {
                        // Apply size afte creation.
                        if (!c.size.Equals(bendSize))
                        {
                            c.size = bendSize;
                        }
                    }
                }
                else
                {
                    foreach (var bend in bendElems)
                    {
                        result.addResultMessage(CRevString.localStr(75816, "Bend creation failed."), 75816,
                                                 CRevResultMessage.ResultType.Error, bend.element);
                    }
                    return false;
                }

                if (pipe1.hasModifiedOppositeDirection || pipe2.hasModifiedOppositeDirection)
                {
                    foreach (var bend in bendElems)
                    {
                        result.addResultMessage(CRevString.localStr(75810, "There are not enough space to change bend."), 75810,
                                                 CRevResultMessage.ResultType.Error, bend.element);
                    }
                    return false;
                }
            }

            foreach (var bend in bendElems)
            {
                Document.Delete(bend.ElemID);
            }

            return true;
        }

        /// <summary>
        /// Moves the first neighbour pipe end back along its own direction, so the new elbow chain
        /// lines up with both neighbour pipes. It then extends or trims the second neighbour to the
        /// chain's far end and connects both ends. Returns false when either intersection is
        /// missing or either pipe end would fall within 3 mm of its far end. Moves done before a
        /// late failure are left for the caller's rollback.
        /// </summary>
        private bool ConnectAndAdjustCurves(CRevConnector con1, CRevConnector con2, CRevConnector bendConn1, CRevConnector bendConn2, CRevCurveElement curve1, CRevCurveElement curve2, CRevCurveElement connectingPipe)
        {
            // This normal, with bendConn2's origin, defines the plane in which curve1's line is
            // crossed to give interSect.
            var planeNormal = bendConn2.normal.CrossProduct(bendConn2.direction);
            XYZ interSect = CRevGeomUtils.getIntersection(bendConn2.connector.Origin, planeNormal, curve1.line);
            var connPlane = Plane.CreateByNormalAndOrigin(planeNormal, bendConn2.connector.Origin);
            var verticalDist = CRevGeomUtils.signedDistanceTo(connPlane, bendConn1.connector.Origin);
            // vec is normal to the plane of the two neighbour directions. Crossing it with con1's
            // direction gives a normal perpendicular to con1 within that plane, and curve2's line
            // is crossed there.
            XYZ vec = con1.direction.CrossProduct(con2.direction);
            var newPlaneNormal = vec.CrossProduct(con1.direction);
            XYZ curve2Interesct = CRevGeomUtils.getIntersection(con1.connector.Origin, newPlaneNormal, curve2.line);
            if (curve2Interesct != null && interSect != null)
            {
                double distToCurve2Intersect = curve2Interesct.DistanceTo(con1.connector.Origin);
                double distToCurveIntersect = interSect.DistanceTo(con1.connector.Origin);
                // The offset is the difference of the two distances from con1. For example, 500 mm
                // to interSect and 300 mm to the curve2 crossing gives 200, and con1 is moved 200
                // back against its direction. A negative value moves it the other way.
                double dist = distToCurveIntersect - distToCurve2Intersect;
                XYZ newPos = CRevGeomUtils.move(con1.connector.Origin, con1.direction.Negate(), dist);
                // con1 is checked before anything is moved, so this failure leaves the geometry
                // unchanged.
                if (!CheckValidCurvePosition(con1, newPos)) 
                {
                    return false;                    
                }
                bendConn1.disconnect();

                // If connecting pipe is moved we may loose the connection to ball or reducer
                // This may happen if connecting pipe is short.
                CRevConnectorsNeighboursMapping mapping1 = null;
                if (connectingPipe != null)
                {
                    // The connecting pipe's neighbour pairs are saved before it is disconnected,
                    // so they can be restored after it is shifted.
                    mapping1 = connectingPipe.disconnectPairs();

                    foreach (CRevConnector c in connectingPipe.endConnectors)
                    {
                        // Both ends of the connecting pipe shift by the same offset as con1, which
                        // keeps its length.
                        XYZ move = CRevGeomUtils.move(c.connector.Origin, con1.direction.Negate(), dist);
                        c.moveTo(move);
                    }
                }

                bendConn1.moveTo(newPos);
                // The elbow's connector goes to the new position and the neighbour pipe end is
                // brought next to it.
                con1.moveNextTo(newPos);

                // With a connecting pipe the far elbow also has to move by the offset. Without
                // one, its position is left as it is.
                if (connectingPipe != null)
                {
                    XYZ posConn = CRevGeomUtils.move(bendConn2.connector.Origin, con1.direction.Negate(), dist);
                    bendConn2.moveTo(posConn);
                }

                // bendConn2 is refreshed so the check and move below use where it ended up after
                // the moves.
                bendConn2.refresh(Document);
                if (!CheckValidCurvePosition(con2, bendConn2.connector.Origin))
                {
                    MTrace.WriteLine(MTrace.Note, "New curve position is not valid for curve.");
                    return false;
                }
                con2.moveNextTo(bendConn2.connector.Origin);

                con1.connector.ConnectTo(bendConn1.connector);
                con2.connector.ConnectTo(bendConn2.connector);

                if (connectingPipe != null && mapping1 != null) 
                {
                    // Reconnects the connecting pipe to the neighbours saved before the move.
                    connectingPipe.connect(mapping1, true);
                }
            }
            else 
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a plane at the far end of the connector's owning curve, with normal against that
        /// end's direction. pos is valid only when its signed distance from that plane is more than
        /// 3 mm. For example, 2 mm fails and 500 mm passes. A curve with no far connector is
        /// invalid.
        /// </summary>
        private bool CheckValidCurvePosition(CRevConnector conn, XYZ pos)
        {
            var tempCurve = new CRevCurveElement(conn.owner);
            var oppositeConn = tempCurve.endConnectors.farthestConnector(conn.connector.Origin);
            if (oppositeConn != null)
            {
                var connectingPlane = Plane.CreateByNormalAndOrigin(oppositeConn.direction.Negate(), oppositeConn.connector.Origin);
                var verticalDist = CRevGeomUtils.signedDistanceTo(connectingPlane, pos);
                var inMM = UnitUtils.ConvertFromInternalUnits(verticalDist, UnitTypeId.Millimeters);
                if (inMM > 3) 
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Places an elbow of the given family at the target connector, sets its angle in degrees
        /// and copies refElem's size onto it. It joins the elbow's primary connector to the target
        /// facing it, then turns the elbow about that connector's axis to match refElem's normal.
        /// Returns null on any failure, without deleting the instance it placed, so the caller's
        /// rollback has to remove it.
        /// </summary>
        private CRevProductElement ConnectWithBend(CRevConnector targetConnector, FamilySymbol elbowSymbol, Level elbowLevel, CRevProductElement refElem, double newBendAngle)
        {
            var prefNormal = refElem.normal;
            FamilyInstance familyElbow = Document.NewFamilyInstance(targetConnector.connector.Origin, elbowSymbol, elbowLevel, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            if (familyElbow == null)
            {
                MTrace.WriteLine(MTrace.Error, "Bend creation failed.");
                return null;
            }
            // Regenerating here gives the new instance connectors before its angle and size are
            // set.
            Document.Regenerate();

            CRevProductElement retVal = new CRevProductElement(familyElbow);
            DimensionData prefSize = refElem.endConnectors.connectorAt(0).size;

            // Set bend angle
            retVal.setConnectorAngle(UnitUtils.ConvertToInternalUnits(newBendAngle, UnitTypeId.Degrees));

            // Apply size afte angle setting.
            foreach (CRevConnector c in retVal.endConnectors)
            {
                c.size = prefSize;
            }
            Document.Regenerate();
            retVal.refresh();


            // A failed angle or size setting shows up as an invalid element or one with no end
            // connectors after regeneration.
            if (!retVal.isValid || retVal.endConnectors.size == 0)
            {
                MTrace.WriteLine(MTrace.Error, "Bend size setting or angle setting failed.");
                return null;
            }

            CRevConnector bendConn1 = retVal.primaryConnector(false);
            if (bendConn1 == null)
            {
                MTrace.WriteLine(MTrace.Error, "Bend primary connector not found.");
                return null;
            }
            // The elbow is first moved so its primary connector sits on the target origin, then
            // rotated to face the target connector.
            bendConn1.moveTo(targetConnector.connector.Origin);
            // Rotate bend
            retVal.rotate(bendConn1, targetConnector);
            retVal.refresh();
            bendConn1.refresh(Document);
            targetConnector.refresh(Document);

            // The rotation is taken to have worked only if the elbow's connector points against
            // the target's direction.
            if(!bendConn1.isOppositeDirection(targetConnector.direction))
            {
                MTrace.WriteLine(MTrace.Error, "Bend rotation failed.");
                return null;
            }

            // Rotate bend around connector direction
            var newNormal = retVal.normal;
            double angle = 0.0;
            // AngleOnPlaneTo measures from the new normal to the reference normal about the
            // connector direction. A non-zero result turns the elbow about that axis, so it bends
            // in the same plane as the original elbow.
            angle = newNormal.AngleOnPlaneTo(prefNormal, bendConn1.direction);

            if (angle > 0.0)
            {
                var axisLine = Line.CreateUnbound(bendConn1.connector.Origin, bendConn1.direction);
                retVal.rotate(axisLine, angle);
            }
            // The connection is made only after both rotations, so the joint is not made against
            // an elbow that is still being turned.
            bendConn1.connector.ConnectTo(targetConnector.connector);

            return retVal;
        }
    }
}
