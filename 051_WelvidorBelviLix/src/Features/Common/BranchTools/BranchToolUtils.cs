/*
 * Lets a user pick MEP branches (ducts, pipes, cable trays or conduits), previews them moved,
 * mirrored or rotated, copies level, system type and parameter values onto the moved elements, and
 * reconnects the main runs afterwards. SelectBranches runs the interactive pick under a mouse hook
 * and a transaction that is always rolled back, and fills the caller's ref lists: branch element
 * ids, paths from branches to trunks, main segment ids, start connectors and points on main
 * segments. CalculateTransform builds the translate, mirror and rotate transform that
 * AddGeometriesFromElementsToDirectShape applies to the preview. The set and connect methods
 * change the model without starting a transaction of their own, so the caller must have one open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Features.Common.BranchTools
{
    using Welvidor.RevitCommonUtils;

    /// <summary>
    /// Stateless static helpers; every method works only on its arguments and the given document.
    /// </summary>
    public class BranchToolUtils
    {
        /// <summary>
        /// Convenience overload that restricts picking to duct, pipe, cable tray and conduit curve
        /// segments and supplies the standard prompt, then defers to the full overload.
        /// </summary>
        public static bool SelectBranches(UIDocument uiDocument,
                                ref List<List<ElementId>> elementIdsInBranches,
                                ref List<List<ElementId>> elementIdsFromBranchesToTrunks,
                                ref List<List<ElementId>> oldMainSegmentIds,
                                ref List<Connector> startConnectorsOfBranches,
                                ref List<XYZ> pointsOnMainSegments,
                                ref bool hasDuplicatedElementBetweenBranches)
        {
            // Only straight segment categories are accepted as the first pick of a branch;
            // fittings and terminals can't start a selection.
            List<BuiltInCategory> acceptableCategories = new List<BuiltInCategory>()
            {
                BuiltInCategory.OST_DuctCurves,
                BuiltInCategory.OST_PipeCurves,
                BuiltInCategory.OST_CableTray,
                BuiltInCategory.OST_Conduit
            };
            // The numeric id and the English text both go to CRevString.localStr; its result is
            // the prompt text passed down to SelectMultipleBranches.
            string selectionText = CRevString.localStr(66968,
                "Select the first duct, pipe, cable tray or conduit of a branch" +
                 "(hover over the segment and the arrow shows the direction)");  
            // All ref arguments are passed straight through, so the caller's variables receive
            // whatever the full overload assigns.
            return SelectBranches(uiDocument,
                                    ref elementIdsInBranches,
                                    ref elementIdsFromBranchesToTrunks,
                                    ref oldMainSegmentIds,
                                    ref startConnectorsOfBranches,
                                    ref pointsOnMainSegments,
                                    ref hasDuplicatedElementBetweenBranches,
                                    acceptableCategories,
                                    selectionText);
        }

        /// <summary>
        /// Returns true only when at least one non-empty branch, a start connector and a point on a
        /// main segment were collected; user cancellation and any other exception both return
        /// false. The ref lists may be partly filled even when false is returned.
        /// </summary>
        public static bool SelectBranches(UIDocument uiDocument,
                                ref List<List<ElementId>> elementIdsInBranches,
                                ref List<List<ElementId>> elementIdsFromBranchesToTrunks,
                                ref List<List<ElementId>> oldMainSegmentIds,
                                ref List<Connector> startConnectorsOfBranches,
                                ref List<XYZ> pointsOnMainSegments,
                                ref bool hasDuplicatedElementBetweenBranches,
                                List<BuiltInCategory> acceptableCategories,
                                string selectionText)
        {
            // Declared outside the try so the finally block can release whichever of the two
            // objects was actually created; a null means that step never ran.
            MagiThreadHook mouseHooker = null;
            Transaction transaction = null;
            try
            {
                mouseHooker = new MagiThreadHook();
                // Handlers are attached before Start so the hook delivers the first mouse event to
                // them.
                mouseHooker.OnMouseDown += new MouseEventHandler
                                                (CRevBranchSelectionTools.PickMouseDownEventHandler);
                mouseHooker.OnMouseUp += new MouseEventHandler
                                                (CRevBranchSelectionTools.PickMouseUpEventHandler);
                mouseHooker.OnMouseMove += new MouseEventHandler
                                                (CRevBranchSelectionTools.PickMouseMoveEventHandler);
                mouseHooker.Start(); //  start mouse hook

                // The category rule turns the acceptable category list into a filter, so the pick
                // only accepts elements from those categories.
                CRevCategoryFilterRule categoryRule = new CRevCategoryFilterRule();
                categoryRule.addConditions(acceptableCategories);
                CRevElementFilter elementFilter = new CRevElementFilter(uiDocument.Document);                
                elementFilter.addRule(categoryRule);

                //  create a transaction before showing the ducts branches direction
                //  arrows in order to rollback arrows after the selection.
                transaction = new Transaction(uiDocument.Document, "Show Branch Direction Arrow");
                // Transaction.Start fails if another transaction is already open on this document,
                // so this method must be called outside any caller transaction.
                transaction.Start();
            
                // SelectMultipleBranches fills the other ref lists as side effects; its return
                // value replaces the caller's branch list outright.
                elementIdsInBranches = CRevBranchSelectionTools.SelectMultipleBranches(uiDocument, 
                                                                                      elementFilter, 
                                                                                      ref startConnectorsOfBranches,
                                                                                      ref elementIdsFromBranchesToTrunks, 
                                                                                      ref oldMainSegmentIds,
                                                                                      ref pointsOnMainSegments, 
                                                                                      ref hasDuplicatedElementBetweenBranches,
                                                                                      acceptableCategories,
                                                                                      selectionText);
                // Only the first branch is checked for emptiness; for example, branches [[id1,
                // id2], []] with one connector and one point still count as a successful
                // selection.
                if (elementIdsInBranches == null || elementIdsInBranches.Count == 0 ||
                    elementIdsInBranches[0].Count == 0 ||
                    startConnectorsOfBranches == null || startConnectorsOfBranches.Count == 0 ||
                    pointsOnMainSegments == null || pointsOnMainSegments.Count == 0)
                {
                    return false;
                }
                return true;
            } 
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Cancelling the pick ends here quietly, without a trace entry, and the finally
                // block still unhooks the mouse and rolls back.
                return false;
            }
            catch (Exception exp)
            {
                // Any other failure is written to the trace and reported to the caller only as
                // false.
                MTrace.WriteLine(MTrace.Error, "SelectBranches failed, exception: " + exp.Message);
                return false;
            }
            finally
            {
                // Runs on every exit path, including the early returns inside the try.
                if (mouseHooker != null)
                {
                    // Removing with a freshly created delegate works because C# delegates compare
                    // equal when they point to the same static method.
                    mouseHooker.OnMouseDown -= new MouseEventHandler
                                            (CRevBranchSelectionTools.PickMouseDownEventHandler);
                    mouseHooker.OnMouseUp -= new MouseEventHandler
                                            (CRevBranchSelectionTools.PickMouseUpEventHandler);
                    mouseHooker.OnMouseMove -= new MouseEventHandler
                                            (CRevBranchSelectionTools.PickMouseMoveEventHandler);
                    //  stop mouse hook
                    mouseHooker.Stop();
                }
                // The rollback happens on success as well, so the direction arrows and anything
                // else drawn during selection never remain in the model; the ref lists are plain
                // in-memory collections and keep their contents.
                if (transaction != null)
                {
                    //  roolback transaction create above
                    transaction.RollBack();
                }
            }
        }

        /// <summary>
        /// Fills the preview DirectShape with copies of the given elements placed by transform;
        /// with a null argument it does nothing and leaves the shape as it was.
        /// </summary>
        public static void AddGeometriesFromElementsToDirectShape(Document revitDocument,
                                                                  ICollection<ElementId> allElementIds,
                                                                  XYZ startPosition,
                                                                  Transform transform,
                                                                  DirectShape directShape)
        {
            if (revitDocument == null || allElementIds == null || startPosition == null ||
                transform == null || directShape == null)
            {
                return;
            }
            List<GeometryObject> geometryObjects = new List<GeometryObject>();
            
            //  for the branches with many elements, the performance for DirectShape is 
            //  quite bad, use rectangle instead of the elements.
            if (allElementIds.Count > 60)
            {
                // With more than 60 elements, for example 61, only rectangle outlines of the
                // combined bounding box are drawn; with 60 or fewer each element's own solids are
                // copied.
                CreateTemporaryRectanglesForElements(revitDocument, allElementIds, startPosition,
                                                     transform, ref geometryObjects);
            }
            else
            {
                CreateTemporaryGeometriesForElements(revitDocument, allElementIds, transform,
                                                     directShape, ref geometryObjects);
            }
            // When nothing usable was collected the DirectShape keeps its previous shape instead
            // of being emptied.
            if (geometryObjects.Count != 0)
            {
                // SetShape replaces the whole shape, and Regenerate brings the document up to date
                // with it.
                directShape.SetShape(geometryObjects);
                revitDocument.Regenerate();
                geometryObjects.Clear();
            }
        }

        /// <summary>
        /// Builds the transform that takes a branch from startPosition to endPosition, then
        /// optionally mirrors it and rotates it, both about endPosition. Transform products apply
        /// the right operand first, so the result is rotation * reflection * translation.
        /// </summary>
        public static Transform CalculateTransform(XYZ startPosition,
                                                   XYZ endPosition,
                                                   Connector referenceConnector,
                                                   XYZ rotateAxis,
                                                   XYZ directionOfMainSegments,
                                                   bool isMirror,
                                                   double rotateAngle_Degree)
        {
            // The translation is always present; mirror and rotation are composed onto it only
            // when requested.
            XYZ moveVector = endPosition - startPosition;
            Transform transform1 = Transform.CreateTranslation(moveVector);
            Transform resultTransform = transform1;
            if(isMirror)
            {
                Plane mirrorPlane = null;
                // With a tolerance of 0.1, a rotation axis running along the main segments leaves
                // no useful cross product, so the mirror plane is taken normal to the reference
                // connector's Z axis and passes through endPosition.
                if (CRevGeomUtils.isParallel(rotateAxis, directionOfMainSegments, 0.1))
                {
                    mirrorPlane = Plane.CreateByNormalAndOrigin(referenceConnector.CoordinateSystem.BasisZ, endPosition);
                }
                else
                {
                    // The cross product is perpendicular to both the main segments and the
                    // rotation axis, which makes it a candidate normal for the mirror plane.
                    XYZ planeNormalVector = directionOfMainSegments.CrossProduct(rotateAxis);
                    //  这步不可缺少.
                    //  如果不这样做，那么PerpendicularVector的值可能非常接近1.
                    planeNormalVector = planeNormalVector.Normalize(); 

                    // If that candidate lies perpendicular to the connector's Z axis, the
                    // connector's Z axis itself is used as the normal instead.
                    if (CRevGeomUtils.isPerpendicular(planeNormalVector, referenceConnector.CoordinateSystem.BasisZ, 0.1))             
                    {
                        mirrorPlane = Plane.CreateByNormalAndOrigin(referenceConnector.CoordinateSystem.BasisZ, endPosition);
                    }
                    else
                    {
                        mirrorPlane = Plane.CreateByNormalAndOrigin(planeNormalVector, endPosition);
                    }
                }
                Transform transform2 = Transform.CreateReflection(mirrorPlane);
                // The reflection is multiplied on the left, so it acts on points after they have
                // been translated to endPosition.
                resultTransform = transform2 * resultTransform;
            }

            // Angles smaller than 0.01 degrees are treated as no rotation at all.
            if (Math.Abs(rotateAngle_Degree) >= 0.01)
            {
                // Degrees become radians here; 90 degrees gives 90 / 180 * pi = pi/2.
                Transform rotateTransform = Transform.CreateRotationAtPoint(rotateAxis, 
                                                                            rotateAngle_Degree / 180.0 * Math.PI,
                                                                            endPosition);
                // Example with no mirror: start (0,0,0), end (10,0,0), Z axis, 90 degrees; the
                // point (1,0,0) is first translated to (11,0,0), then rotated about (10,0,0) to
                // (10,1,0).
                resultTransform = rotateTransform * resultTransform;
            }
            return resultTransform;
        }

        /// <summary>
        /// Assigns newLevel to each element through the CRevElement wrapper, then regenerates once;
        /// null arguments make it do nothing.
        /// </summary>
        public static void SetLevelForElements(Document revitDocument,
                                                ICollection<ElementId> elementIds,
                                                Level newLevel)
        {
            if (revitDocument == null || elementIds == null || newLevel == null) 
            {
                return;
            }
            foreach (ElementId elementId in elementIds)
            {
                Element element = revitDocument.GetElement(elementId);
                // Each element gets a new wrapper, and the level is set through that wrapper's
                // level property.
                CRevElement revElement = new CRevElement(element);

                FamilyInstance famInstance = revElement.famInstance;
                //  there are no LEVEL_PARAM for MEPCurves
                revElement.level = newLevel;
            }
            // One Regenerate after the loop, rather than one per element, so the model is updated
            // only once.
            revitDocument.Regenerate();
        }

        /// <summary>
        /// Sets the duct or pipe system type parameter on the curve segments in elementIds; for any
        /// category other than ducts and pipes nothing is changed.
        /// </summary>
        public static void SetSystemTypeForElements(Document revitDocument,
                                                    ICollection<ElementId> elementIds,
                                                    ElementId systemTypeId,
                                                    BuiltInCategory category)
        {
            if (revitDocument == null || elementIds == null || systemTypeId == null)
            {
                return;
            }

            BuiltInParameter paramId;
            // The category chooses the built-in parameter: ducts use the duct system type, pipes
            // the piping system type.
            if (category == BuiltInCategory.OST_DuctCurves)
            {
                paramId = BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM;
            }
            else if (category == BuiltInCategory.OST_PipeCurves)
            {
                paramId = BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM;
            }
            else
            {
                // Cable trays and conduits have no system type parameter here, so the method
                // leaves before touching any element.
                return;
            }

            foreach (ElementId elementId in elementIds)
            {
                Element element = revitDocument.GetElement(elementId);
                CRevDetailedElement revDetailedElement = CRevElementFactory.instance.createDetailedElement(element);
                // Logical connections are removed from every element in the list, fittings
                // included, before the curve check; only curves get the new system type.
                revDetailedElement.removeLogicalConnections();
                if (revDetailedElement.isCurve())
                {
                    CRevCurveElement revCurveElement = revDetailedElement as CRevCurveElement;
                    ElementId systemTyperOfCurveElementId = ElementId.InvalidElementId;
                    // The current value is read only to find out whether the segment has this
                    // parameter; the value itself is unused, and segments without it are skipped.
                    bool ok = revCurveElement.Parameters.tryGetValue<ElementId>(paramId, out systemTyperOfCurveElementId);                   
                    if(ok)
                    {
                        revCurveElement.Parameters.setValue<ElementId>(paramId, systemTypeId);
                    }
                }
            }
            // Regenerates once after all segments have been updated.
            revitDocument.Regenerate();
        }

        /// <summary>
        /// When the new main segment and the first segment of the branch differ in the attribute or
        /// system code parameter, these values are rewritten on every element in elementIds to
        /// match the main segment. Cable trays and conduits also get the main segment's
        /// classification data.
        /// </summary>
        public static void SetMCSystemCodeAndNameParameters(Document revitDocument,
                                                            ICollection<ElementId> elementIds,
                                                            CRevCurveElement revFirstSegmentInBranch,
                                                            CRevCurveElement revNewMainSegment)
        {
            if (revitDocument == null || elementIds == null || revFirstSegmentInBranch == null || 
                revNewMainSegment == null)
            {
                return;
            }

            string attributeValueOfMainSection = String.Empty;
            // A false result means the main segment does not expose the attribute parameter; the
            // attribute is then neither compared nor rewritten.
            bool getAttributeValueOfMainSection = revNewMainSegment.Parameters.tryGetValue<String>(if_defs.SpaceCads_Attribute_ID, 
                                                                           ref attributeValueOfMainSection);

            string attributeValueOfFirstSegmentInBranch = String.Empty;
            bool getAttributeValueOfFirstSegment = revFirstSegmentInBranch.Parameters.tryGetValue<String>(if_defs.SpaceCads_Attribute_ID,
                                                                            ref attributeValueOfFirstSegmentInBranch);

            bool sameAttributeValue = true;
            // A difference counts only when both values could be read; if either is missing the
            // values are treated as equal.
            if (getAttributeValueOfMainSection && getAttributeValueOfFirstSegment && 
                !attributeValueOfMainSection.Equals(attributeValueOfFirstSegmentInBranch))
            {
                sameAttributeValue = false;
            }

            string systemCodeOfMainSegment = String.Empty;
            bool getSystemCodeOfMainSegment = revNewMainSegment.Parameters.tryGetValue<String>(if_defs.SpaceCads_MEP_systemcode_ID,
                                                                          ref systemCodeOfMainSegment);

            string systemCodeOfFirstSegmentInBranch = String.Empty;
            bool getSystemCodeOfFirstSegment = revFirstSegmentInBranch.Parameters.tryGetValue<String>(if_defs.SpaceCads_MEP_systemcode_ID,
                                                                           ref systemCodeOfFirstSegmentInBranch);

            bool sameSystemCode = true;
            if (getSystemCodeOfMainSegment && getSystemCodeOfFirstSegment && 
                !systemCodeOfMainSegment.Equals(systemCodeOfFirstSegmentInBranch))
            {
                sameSystemCode = false;
            }

            // When both the attribute and the system code already match, no element is touched and
            // no Regenerate happens.
            if (sameAttributeValue && sameSystemCode)
            {
                return;
            }

            //  get the classification data
            CRevSystemClassificationData classificationData = null;
            // Classification data is read once from the main segment, and only for cable tray and
            // conduit segments.
            if (revNewMainSegment.category64 == (long)BuiltInCategory.OST_CableTray ||
                revNewMainSegment.category64 == (long)BuiltInCategory.OST_Conduit)
            {
                classificationData = new CRevSystemClassificationData();
                classificationData.getParamValues(revNewMainSegment);
            }
            // From here on every element in the list is handled, whether or not its own values
            // match the first segment's values.
            foreach (ElementId elementId in elementIds)
            {
                Element element = revitDocument.GetElement(elementId);
                CRevElement revitElement = new CRevElement(element);
                //  attribute value
                string attributeValueCurElement = String.Empty;
                // An element is changed only if the main segment's value was readable, the element
                // has the parameter itself and its value differs from the main segment's value.
                if (getAttributeValueOfMainSection &&
                    revitElement.Parameters.tryGetValue<String>(if_defs.SpaceCads_Attribute_ID, 
                                                                ref attributeValueCurElement))
                {
                    if (!attributeValueCurElement.Equals(attributeValueOfMainSection))
                    {
                        // Partial values are replaced inside the string; for example, with first
                        // segment "SA-1" and main "SA-2", an element value "SA-1-03" becomes
                        // "SA-2-03", while an unrelated value "EX" is overwritten with "SA-2".
                        if (!String.IsNullOrEmpty(attributeValueOfFirstSegmentInBranch) && 
                            attributeValueCurElement.Contains(attributeValueOfFirstSegmentInBranch))
                        {
                            string newAttributeValue = attributeValueCurElement.Replace(attributeValueOfFirstSegmentInBranch,
                                                                                        attributeValueOfMainSection);
                            attributeValueCurElement = newAttributeValue;
                        }
                        else
                        {
                            attributeValueCurElement = attributeValueOfMainSection;
                        }
                        revitElement.Parameters.setValue<String>(if_defs.SpaceCads_Attribute_ID, attributeValueCurElement);
                    }
                }

                //  system code
                string sysCodeCurElement = String.Empty;
                // Same rule as for the attribute: replace the first segment's code inside the
                // element's code, or overwrite the code when the first segment's code is empty or
                // not contained.
                if (getSystemCodeOfMainSegment &&
                    revitElement.Parameters.tryGetValue<String>(if_defs.SpaceCads_MEP_systemcode_ID, 
                                                         ref sysCodeCurElement))
                {
                    if (!sysCodeCurElement.Equals(systemCodeOfMainSegment))
                    {
                        if (!String.IsNullOrEmpty(systemCodeOfFirstSegmentInBranch) && 
                            sysCodeCurElement.Contains(systemCodeOfFirstSegmentInBranch))
                        {
                            string newSystemCode = sysCodeCurElement.Replace(systemCodeOfFirstSegmentInBranch,
                                                                             systemCodeOfMainSegment);
                            sysCodeCurElement = newSystemCode;
                        }
                        else
                        {
                            sysCodeCurElement = systemCodeOfMainSegment;
                        }
                        revitElement.Parameters.setValue<String>(if_defs.SpaceCads_MEP_systemcode_ID, sysCodeCurElement);
                    }
                }

                //  classification data
                if (classificationData != null)
                {
                    // The classification values read from the main segment are written to each
                    // element in turn.
                    classificationData.setParamValues(revitElement);
                }
            }
            // Regenerates once after all elements have been updated.
            revitDocument.Regenerate();
        }

        /// <summary>
        /// Strips deleted element ids from every trunk's list of main segments, then drops trunk
        /// lists that have become equal as sets to an earlier list. The caller's list is changed in
        /// place; the ref is never reassigned.
        /// </summary>
        public static void DealWithMainSegments (HashSet<ElementId> deletedElementIds,
                                                 ref List<List<ElementId>> mainSegmentIdsList)
        {
            foreach (ElementId deletedElementId in deletedElementIds)
            {
                foreach (List<ElementId> mainSegmentsInOneTrunk in mainSegmentIdsList)
                {
                    //  List.Remove() method is good for the element is not in the List.
                    //  There are not such case, so the code can be like that.
                    mainSegmentsInOneTrunk.Remove(deletedElementId);
                }
            }

            List<List<ElementId>> identicalMainSegmentsAfterDeleteList = new List<List<ElementId>>();
            // Example: trunks [[a,b,c],[b,c,d]] with a and d deleted become [[b,c],[b,c]], and the
            // second entry is removed, leaving [[b,c]].
            for (int idx1 = 0; idx1 < mainSegmentIdsList.Count; idx1++)
            {
                for (int idx2 = idx1 + 1; idx2 < mainSegmentIdsList.Count; idx2++)
                {
                    HashSet<ElementId> mainSegmentIdSet1 = new HashSet<ElementId>(mainSegmentIdsList[idx1]);
                    HashSet<ElementId> mainSegmentIdSet2 = new HashSet<ElementId>(mainSegmentIdsList[idx2]);
                    // Sets are compared so that order and repeats don't matter; two lists left
                    // empty also count as equal.
                    if (mainSegmentIdSet1.SetEquals(mainSegmentIdSet2))
                    {
                        // Only the later list of each equal pair is marked, so the first one
                        // survives; with three equal lists A, B and C, B and C are marked and A is
                        // kept.
                        if (!identicalMainSegmentsAfterDeleteList.Contains(mainSegmentIdsList[idx2]))
                        {
                            identicalMainSegmentsAfterDeleteList.Add(mainSegmentIdsList[idx2]);
                        }
                    }
                }
            }

            // List.Remove uses reference equality for lists, so exactly the marked list object is
            // removed, not another one with equal contents.
            foreach (List<ElementId> mainSegmentIds in identicalMainSegmentsAfterDeleteList)
            {
                mainSegmentIdsList.Remove(mainSegmentIds);
            }
        }

        /// <summary>
        /// Reconnects the main segments of each trunk in turn; an exception in any trunk is logged
        /// and returns false.
        /// </summary>
        public static bool ConnectMainSegments(Document revitDocument,
                                                List<List<ElementId>> mainSegmentIdsInTrunk) 
        {
            if (revitDocument == null || mainSegmentIdsInTrunk == null)
            {
                return false;
            }
            bool success = true;
            try
            {
                // Each inner list is handled on its own by ConnectMainSegmentsInternal, which
                // joins two segments or builds a tee for three.
                foreach (List<ElementId> mainSegmentIds in mainSegmentIdsInTrunk)
                {
                    success = ConnectMainSegmentsInternal(revitDocument, mainSegmentIds);
                }
            }
            catch (Exception e)
            {
                MTrace.WriteLine(MTrace.Error, "BranchToolUtils.ConnectMainSegments failed, exception: %s" + e.Message);
                return false;
            }
            return success;
        }

        /// <summary>
        /// Deletes each original branch along with the elements on the main run where it connected,
        /// then reconnects the main segments left on either side.
        /// </summary>
        public static bool ConnectMainSegmentsAndDeleteOldBranches(Document revitDocument,
                                                                   List<Connector> startConnectorsOfBranches,
                                                                   List<List<ElementId>> elementIdsInBranches)
        {
            if (revitDocument == null || startConnectorsOfBranches == null || elementIdsInBranches == null)
            {
                return false;
            }
            bool success = true;
            try
            {
                // idx pairs the n-th start connector with the n-th branch id list;
                // elementIdsInBranches needs at least as many entries as there are connectors, or
                // indexing throws and the catch returns false.
                int idx = -1;
                foreach (Connector startConnector in startConnectorsOfBranches)
                {
                    idx++;
                    List<ElementId> elementIdsOnMainSegment = null;
                    List<ElementId> elementInMainSegmentsInTrunkToConnect = null;
                    // Yields two lists for this branch's connection point: element ids to delete
                    // along with the branch, and the main segments to reconnect once they are
                    // gone.
                    CRevBranchSelectionTools.GetPointOnMainSegment(revitDocument,
                                                                   new CRevConnector(startConnector),
                                                                   out elementIdsOnMainSegment,
                                                                   out elementInMainSegmentsInTrunkToConnect);
                    //  delete old branches   
                    List<ElementId> elementIdsInOneBranch = elementIdsInBranches[idx];
                    // AddRange extends the caller's own branch list, so after this call
                    // elementIdsInBranches also holds the deleted main-run elements.
                    elementIdsInOneBranch.AddRange(elementIdsOnMainSegment);
                    // Deletion happens before reconnecting so the old fitting no longer occupies
                    // the connectors that the join, elbow or tee needs.
                    revitDocument.Delete(elementIdsInOneBranch);
                    // The model is regenerated so that the reconnect works on geometry without the
                    // deleted elements.
                    revitDocument.Regenerate();
                    // If a later branch throws, the earlier branches are already deleted and
                    // reconnected in the caller's transaction.
                    success = ConnectMainSegmentsInternal(revitDocument, elementInMainSegmentsInTrunkToConnect);
                }
            }
            catch (Exception e)
            {
                MTrace.WriteLine(MTrace.Error, "BranchToolUtils.ConnectMainSegments failed, exception: %s" + e.Message);
                return false;
            }
            return success;
        }

        /// <summary>
        /// Returns true when any element id occurs in the path to the trunk of two different
        /// branches. For example, paths [a, b, T] and [c, T] share T and give true; an empty list
        /// or a single path gives false.
        /// </summary>
        public static bool IsBranchesConnectedToSameFitting(List<List<ElementId>> elementIdsFromBranchesToTrunks)
        {
            HashSet<ElementId> accumulatedElementIdSet = null;
            foreach (List<ElementId> elementIdsInOneBranchToTrunk in elementIdsFromBranchesToTrunks)
            {
                // The first path seeds the accumulated set; each later path is tested against all
                // paths seen so far.
                if (accumulatedElementIdSet == null)
                {
                    accumulatedElementIdSet = new HashSet<ElementId>(elementIdsInOneBranchToTrunk);
                }
                else
                {
                    HashSet<ElementId> currentElementIdSet = new HashSet<ElementId>(elementIdsInOneBranchToTrunk);
                    // An id repeated inside one path never triggers a match, since a path is
                    // compared only with the set built from earlier paths.
                    currentElementIdSet.IntersectWith(accumulatedElementIdSet);
                    if (currentElementIdSet.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        // Ids from this path join the accumulated set only after the test, so
                        // later paths are compared against it too.
                        accumulatedElementIdSet.UnionWith(elementIdsInOneBranchToTrunk);
                    }
                }
            }
            // Reaching the end means every path was disjoint from all earlier ones.
            return false;
        }

        /// <summary>
        /// Picks the direction of the main run from its segments, using branchDirection to reject
        /// segments that run along the branch; returns null for missing input, for no segments, or
        /// when no segment qualifies.
        /// </summary>
        public static XYZ GetDirectionOfMainSegments(Document revitDocument,
                                                     List<ElementId> mainSegmentIds,
                                                     XYZ branchDirection)
        {
            if (revitDocument == null || mainSegmentIds == null || branchDirection == null)
            {
                return null;
            }
            if (mainSegmentIds.Count == 0)
            {
                return null;
            }
            // With one segment its own direction is returned unconditionally.
            if (mainSegmentIds.Count == 1)
            {
                Element element1 = revitDocument.GetElement(mainSegmentIds[0]);
                CRevCurveElement revCurveElement1 = new CRevCurveElement (element1);
                if (revCurveElement1 != null)
                {
                    return revCurveElement1.direction;
                }
            }
            else if (mainSegmentIds.Count == 2)
            {
                Element element1 = revitDocument.GetElement(mainSegmentIds[0]);
                CRevCurveElement revCurveElement1 = new CRevCurveElement(element1);
                Element element2 = revitDocument.GetElement(mainSegmentIds[1]);
                CRevCurveElement revCurveElement2 = new CRevCurveElement(element2);
                XYZ tmpDirection1 = revCurveElement1.direction;
                XYZ tmpDirection2 = revCurveElement2.direction;
                // Two parallel segments (tolerance 0.5) are the two halves of a straight main run,
                // so their shared direction is returned.
                if (CRevGeomUtils.isParallel(tmpDirection1, tmpDirection2, 0.5))
                {
                    return tmpDirection1;
                }
                else if (CRevGeomUtils.isParallel(tmpDirection1, branchDirection, 0.5))
                {
                    // Otherwise a first segment that runs along the branch is taken to be the
                    // branch, and the second gives the direction; for example, directions Y and X
                    // with branch direction Y return X.
                    return tmpDirection2;
                }
                // In every other two-segment case the first direction is returned, such as X and Y
                // with branch Y, which returns X.
                return tmpDirection1;
            }
            else if (mainSegmentIds.Count == 3)
            {
                Element element1 = revitDocument.GetElement(mainSegmentIds[0]);
                CRevCurveElement revCurveElement1 = new CRevCurveElement(element1);
                Element element2 = revitDocument.GetElement(mainSegmentIds[1]);
                CRevCurveElement revCurveElement2 = new CRevCurveElement(element2);
                Element element3 = revitDocument.GetElement(mainSegmentIds[2]);
                CRevCurveElement revCurveElement3 = new CRevCurveElement(element3);
                XYZ tmpDirection1 = revCurveElement1.direction;
                XYZ tmpDirection2 = revCurveElement2.direction;
                XYZ tmpDirection3 = revCurveElement3.direction;
                // With three segments, any parallel pair is taken to be the main run, and the
                // first direction of that pair is returned.
                if (CRevGeomUtils.isParallel(tmpDirection1, tmpDirection2, 0.5))
                {
                    return tmpDirection1;
                }
                else if (CRevGeomUtils.isParallel(tmpDirection1, tmpDirection3, 0.5))
                {
                    return tmpDirection1;
                }
                else if (CRevGeomUtils.isParallel(tmpDirection2, tmpDirection3, 0.5))
                {
                    return tmpDirection2;
                }
                else if (!CRevGeomUtils.isParallel(tmpDirection1, branchDirection, 0.5))
                {
                    // With no parallel pair, the first segment in list order that is not parallel
                    // to the branch is returned.
                    return tmpDirection1;
                }
                else if (!CRevGeomUtils.isParallel(tmpDirection2, branchDirection, 0.5))
                {
                    return tmpDirection2;
                }
                else if (!CRevGeomUtils.isParallel(tmpDirection3, branchDirection, 0.5))
                {
                    return tmpDirection3;
                }
            }
            else
            {
                // With four or more segments only the first four are looked at, and the first one
                // not parallel to the branch is returned.
                Element element1 = revitDocument.GetElement(mainSegmentIds[0]);
                CRevCurveElement revCurveElement1 = new CRevCurveElement(element1);
                Element element2 = revitDocument.GetElement(mainSegmentIds[1]);
                CRevCurveElement revCurveElement2 = new CRevCurveElement(element2);
                Element element3 = revitDocument.GetElement(mainSegmentIds[2]);
                CRevCurveElement revCurveElement3 = new CRevCurveElement(element3);
                Element element4 = revitDocument.GetElement(mainSegmentIds[3]);
                CRevCurveElement revCurveElement4 = new CRevCurveElement(element4);
                XYZ tmpDirection1 = revCurveElement1.direction;
                XYZ tmpDirection2 = revCurveElement2.direction;
                XYZ tmpDirection3 = revCurveElement3.direction;
                XYZ tmpDirection4 = revCurveElement4.direction;
                if (!CRevGeomUtils.isParallel(tmpDirection1, branchDirection, 0.5))
                {
                    return tmpDirection1;
                }
                else if (!CRevGeomUtils.isParallel(tmpDirection2, branchDirection, 0.5))
                {
                    return tmpDirection2;
                }
                else if (!CRevGeomUtils.isParallel(tmpDirection3, branchDirection, 0.5))
                {
                    return tmpDirection3;
                }
                else if (!CRevGeomUtils.isParallel(tmpDirection4, branchDirection, 0.5))
                {
                    return tmpDirection4;
                }
            }
            // Reached when no candidate passed its test, including when all examined segments run
            // along the branch.
            return null;
        }

        /// <summary>
        /// Returns true only when there is exactly one main segment and some element in the
        /// branch's path to the trunk reports isTap; for two or more main segments, such as a tee,
        /// it returns false without looking at the path.
        /// </summary>
        public static bool IsTapFittingConnection(Document revitDocument,
                                                  List<ElementId> mainSegmentIds,
                                                  List<ElementId> elementIdsFromBranchToTrunk)
        {
            if (revitDocument == null || mainSegmentIds == null || elementIdsFromBranchToTrunk == null)
            {
                return false;
            }
            if (mainSegmentIds.Count == 0)
            {
                return false;
            }
            else if (mainSegmentIds.Count == 1)
            {
                // The wrapper is created from the single main segment, but its result doesn't
                // enter the decision beyond the null test.
                Element element1 = revitDocument.GetElement(mainSegmentIds[0]);
                CRevCurveElement revCurveElement1 = new CRevCurveElement(element1);
                if (revCurveElement1 == null)
                {
                    return false;
                }

                // The first tap found ends the search; the order of the path doesn't otherwise
                // matter.
                foreach (var elementId in elementIdsFromBranchToTrunk)
                {
                    Element elementInBranch = revitDocument.GetElement(elementId);
                    CRevDetailedElement revDetailedElement = new CRevDetailedElement(elementInBranch);
                    if (revDetailedElement != null && revDetailedElement.isTap())
                    {
                        return true;
                    }
                }
            }
            // Also the result for empty lists and for more than one main segment.
            return false;
        }

        /// <summary>
        /// Returns true as soon as any element in the list is a duct terminal or a piece of
        /// mechanical equipment; ids that don't resolve to an element are skipped.
        /// </summary>
        public static bool ContainDevicesOrTerminalsInBranch(Document revitDocument,
                                                             List<ElementId> elementIdsInDuctBranch)
        {
            if (revitDocument == null || elementIdsInDuctBranch == null)
            {
                return false;
            }

            foreach(ElementId elementId in elementIdsInDuctBranch)
            {
                Element element = revitDocument.GetElement(elementId);
                if (element != null)
                {
                    // The category id is mapped to a BuiltInCategory so it can be compared with
                    // the two enum values below.
                    BuiltInCategory builtInCategory = ElemId.GetCategoryValue(element.Category.Id);
                    if (builtInCategory == BuiltInCategory.OST_DuctTerminal ||
                        builtInCategory == BuiltInCategory.OST_MechanicalEquipment)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Intersects two infinite lines, each given by a direction and a point, and returns null
        /// when they are parallel and distinct, skew, or Revit reports no single intersection
        /// point.
        /// </summary>
        public static XYZ CalculateIntersectedPoint_2D(XYZ direction1, 
                                                       XYZ point1,
                                                       XYZ direction2,
                                                       XYZ point2)
        {
            if (direction1 == null || point1 == null || direction2 == null || point2 == null)
            {
                return null;
            }
            // Parallel lines (tolerance 0.1) either coincide or never meet.
            if (CRevGeomUtils.isParallel(direction1, direction2, 0.1))
            {
                // For coincident lines every point is shared, and point2 is returned as a
                // representative one.
                if (CRevGeomUtils.isPointInLine(point1, direction1, point2, 0.1))
                {
                    return point2;  //  在无限长的线上的点任意选其一即可
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // The plane through point1 spanned by both directions holds line1; point2 has to
                // lie on it, or the lines are skew and can't meet.
                XYZ tmpPlaneDirection = direction1.CrossProduct(direction2);
                Plane tmpPlane = Plane.CreateByNormalAndOrigin(tmpPlaneDirection, point1);
                if (!CRevGeomUtils.isOn(tmpPlane, point2))
                {
                    return null;
                }
                // Example: point1 (0,0,0) along X and point2 (5,3,0) along Y share the plane z =
                // 0, and meet at (5,0,0).
                Line line1 = Line.CreateUnbound(point1, direction1);
                Line line2 = Line.CreateUnbound(point2, direction2);
                IntersectionResultArray intersectionResultArray = null;
                SetComparisonResult result = line1.Intersect(line2, out intersectionResultArray);
                // Only a single overlap point is accepted; any other comparison result falls
                // through to null.
                if (result == SetComparisonResult.Overlap && intersectionResultArray != null &&
                    intersectionResultArray.Size == 1)
                {
                    IntersectionResult intersectionResult = intersectionResultArray.get_Item(0);
                    if (intersectionResult != null && intersectionResult.XYZPoint != null)
                    {
                        return intersectionResult.XYZPoint;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reconnects one trunk's main segments: two collinear segments are joined or linked by a
        /// transition, two perpendicular ones by an elbow, and three by a tee. Fewer than two or
        /// more than three segments do nothing and count as success.
        /// </summary>
        private static bool ConnectMainSegmentsInternal(Document revitDocument,
                                                        List<ElementId> mainSegmentIds)
        {
            if (revitDocument == null || mainSegmentIds == null)
            {
                return false;
            }
            bool success = true;
            try
            {
                // Zero or one segment leaves nothing to connect, so it returns true without
                // changes.
                if (mainSegmentIds.Count < 2) { return true; }
                else if (mainSegmentIds.Count == 2)
                {
                    Element element1 = revitDocument.GetElement(mainSegmentIds[0]);
                    Element element2 = revitDocument.GetElement(mainSegmentIds[1]);
                    if (element1 == null || element2 == null)
                    {
                        return false;
                    }
                    CRevCurveElement revElement1 = new CRevCurveElement(element1);
                    CRevCurveElement revElement2 = new CRevCurveElement(element2);
                    XYZ direction1 = revElement1.direction;
                    XYZ startPoint1 = revElement1.startPoint;
                    XYZ direction2 = revElement2.direction;
                    XYZ startPoint2 = revElement2.startPoint;

                    // Parallel alone isn't enough: startPoint2 must also lie on the line through
                    // startPoint1, so that offset parallel runs are not merged.
                    if (CRevGeomUtils.isParallel(direction1, direction2, 0.1) &&
                        CRevGeomUtils.isPointInLine(startPoint1, direction1, startPoint2, 0.1))
                    {
                        // Segments with the same shape and equal dimensions can be joined
                        // straight; otherwise a transition fitting bridges the size change, such
                        // as two round ducts of different diameters.
                        if (revElement1.dimensions.Shape == revElement2.dimensions.Shape &&
                            revElement1.dimensions.Equals(revElement2.dimensions))
                        {
                            bool joinSuccess = revElement1.join(revElement2);
                            if (!joinSuccess)
                            {
                                success = false;
                            }
                        }
                        else
                        {
                            // A null from connectWithTransition means no transition could be made,
                            // and the whole trunk is reported as failed.
                            CRevProductElement transCurve = revElement1.connectWithTransition(revElement2);
                            if (transCurve == null)
                            {
                                success = false;
                            }
                        }
                    }

                    // This test is separate from the collinear one; segments that are neither
                    // collinear nor perpendicular within 0.1 are left unconnected while success
                    // stays true.
                    if (CRevGeomUtils.isPerpendicular(direction1, direction2, 0.1))
                    {
                        CRevProductElement elbow = revElement1.connectWithElbow(revElement2);
                        if (elbow == null)
                        {
                            success = false;
                        }
                    }
                }
                else if (mainSegmentIds.Count == 3)
                {
                    Element element1 = revitDocument.GetElement(mainSegmentIds[0]);
                    Element element2 = revitDocument.GetElement(mainSegmentIds[1]);
                    Element element3 = revitDocument.GetElement(mainSegmentIds[2]);
                    if (element1 == null || element2 == null || element3 == null)
                    {
                        return false;
                    }
                    CRevCurveElement revCurveElement1 = new CRevCurveElement(element1);
                    CRevCurveElement revCurveElement2 = new CRevCurveElement(element2);
                    CRevCurveElement revCurveElement3 = new CRevCurveElement(element3);
                    // The three segments are passed in list order; which one forms the branch of
                    // the tee is decided inside createTeeBranch.
                    CRevProductElement tee = CRevCurveElement.createTeeBranch(revCurveElement1,
                                                                              revCurveElement2,
                                                                              revCurveElement3);
                    if (tee == null)
                    {
                        success = false;
                    }
                }
            }
            catch(Exception e)
            {
                MTrace.WriteLine(MTrace.Error, "BranchToolUtils.ConnectMainSegmentsInternal failed, exception: %s" + e.Message);
                return false;
            }
            return success;
        }

        /// <summary>
        /// Adds transformed copies of each element's solids to geometryObjects, substituting a box
        /// when an element yields more than seven usable pieces. Elements without geometry add
        /// nothing.
        /// </summary>
        private static void CreateTemporaryGeometriesForElements(Document revitDocument,
                                                                 ICollection<ElementId> allElementIds,
                                                                 Transform transform,
                                                                 DirectShape directShape,
                                                                 ref List<GeometryObject> geometryObjects)
        {
            if (revitDocument == null || allElementIds == null || transform == null || directShape == null || 
                geometryObjects == null)
            {
                return;
            }
            // Geometry is read at the active view's detail level, with hidden objects included so
            // that parts invisible in the view still appear in the preview.
            Options opt1 = new Options();
            opt1.DetailLevel = revitDocument.ActiveView.DetailLevel;
            opt1.ComputeReferences = true;
            opt1.IncludeNonVisibleObjects = true;
            foreach (ElementId elementId in allElementIds)
            {
                Element element = revitDocument.GetElement(elementId);
                if (element != null)
                {
                    GeometryElement geometryElement = element.get_Geometry(opt1);
                    if(geometryElement == null)
                    {
                        continue;
                    }
                    int geomObjectCount = 0;
                    // Caps the pieces taken from one element; once the count passes seven, the
                    // element's pieces are dropped and its bounding box is drawn instead.
                    int maxCount = 7;  //  constant
                    List<GeometryObject> tmpGeometryObjects = new List<GeometryObject>();
                    // Pieces are gathered in tmpGeometryObjects first, so an element that exceeds
                    // the cap contributes none of its own geometry.
                    foreach (GeometryObject geomObject in geometryElement)
                    {
                        Solid solid2 = geomObject as Solid;
                        if (solid2 != null)
                        {
                            // Solids at the top level are validated before being transformed;
                            // instance solids below are transformed first and validated
                            // afterwards.
                            if (directShape.IsValidGeometry(solid2))
                            {
                                ++geomObjectCount;
                                if (geomObjectCount > maxCount)
                                {
                                    break;
                                }
                                tmpGeometryObjects.Add(SolidUtils.CreateTransformed(solid2, transform));
                            }
                        }
                        else
                        {
                            GeometryInstance geomInstance = geomObject as GeometryInstance;
                            if (geomInstance == null)
                            {
                                continue;
                            }
                            // GetInstanceGeometry returns the family geometry already placed in
                            // model coordinates, so the same transform fits it just as it fits
                            // top-level solids.
                            GeometryElement geomElementInstance = geomInstance.GetInstanceGeometry();
                            foreach (GeometryObject obj in geomElementInstance)
                            {
                                Solid solid3 = obj as Solid;
                                if (solid3 == null)
                                {
                                    continue;
                                }
                                // Solids without edges or faces have no visible content and are
                                // skipped without counting against the cap.
                                if (solid3.Edges == null || solid3.Edges.Size == 0 ||
                                    solid3.Faces == null || solid3.Faces.Size == 0)
                                {
                                    continue;
                                }
                                // Each instance solid is transformed first, and the transformed
                                // result is the one tested with IsValidGeometry.
                                Solid soldTransformed = SolidUtils.CreateTransformed(solid3, transform);
                                if (directShape.IsValidGeometry(soldTransformed))
                                {
                                    ++geomObjectCount;
                                    if (geomObjectCount > maxCount)
                                    {
                                        break;
                                    }
                                    tmpGeometryObjects.Add(soldTransformed);
                                }
                                else
                                {
                                    // try to use face, meet error: Autodesk.Revit.Exceptions.ArgumentException: 
                                    //  Cannot create the shape from the shape builder result.
                                    FaceArray faceArr = soldTransformed.Faces;
                                    // When the whole solid is rejected, each face is tested on its
                                    // own as a one-item shape, and accepted faces count against
                                    // the cap one by one.
                                    if (faceArr != null)
                                    {
                                        foreach (Face curFace in faceArr)
                                        {
                                            List<GeometryObject> tmpGeometryObjects2 = new List<GeometryObject>();
                                            tmpGeometryObjects2.Add(curFace);
                                            // Faces are tested one at a time, so a single bad face
                                            // doesn't reject its neighbours.
                                            if (directShape.IsValidShape(tmpGeometryObjects2))
                                            {
                                                ++geomObjectCount;
                                                if (geomObjectCount > maxCount)
                                                {
                                                    break;
                                                }
                                                tmpGeometryObjects.Add(curFace);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Example: an element giving five valid solids adds all five; one giving eight
                    // reaches a count of 8, passes the cap and falls back to its box.
                    if (geomObjectCount <= maxCount)
                    {
                        geometryObjects.AddRange(tmpGeometryObjects);
                    }
                    else
                    {
                        //  用bounding box
                        BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);
                        // get_BoundingBox(null) returns the model box, or null, in which case the
                        // element is left out.
                        if (boundingBox != null)
                        {
                            try
                            {
                                XYZ boundingBox_Min = boundingBox.Min;
                                XYZ boundingBox_Max = boundingBox.Max;
                                // The four corners span the bottom face of the box at Min.Z;
                                // extruding them up by the box height rebuilds the full
                                // axis-aligned box.
                                XYZ vertex1 = new XYZ(boundingBox_Min.X, boundingBox_Min.Y, boundingBox_Min.Z);
                                XYZ vertex2 = new XYZ(boundingBox_Max.X, boundingBox_Min.Y, boundingBox_Min.Z);
                                XYZ vertex3 = new XYZ(boundingBox_Max.X, boundingBox_Max.Y, boundingBox_Min.Z);
                                XYZ vertex4 = new XYZ(boundingBox_Min.X, boundingBox_Max.Y, boundingBox_Min.Z);
                                Line line1 = Line.CreateBound(vertex1, vertex2);
                                Line line2 = Line.CreateBound(vertex2, vertex3);
                                Line line3 = Line.CreateBound(vertex3, vertex4);
                                Line line4 = Line.CreateBound(vertex4, vertex1);
                                CurveLoop curveLoops = new CurveLoop();
                                curveLoops.Append(line1);
                                curveLoops.Append(line2);
                                curveLoops.Append(line3);
                                curveLoops.Append(line4);
                                List<CurveLoop> curveLoops2 = new List<CurveLoop>();
                                curveLoops2.Add(curveLoops);
                                // Extruding along Z by Max.Z - Min.Z gives a box with the same
                                // height as the element.
                                Solid solid3 = GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops2, XYZ.BasisZ,
                                                                                            boundingBox_Max.Z - boundingBox_Min.Z);
                                geometryObjects.Add(SolidUtils.CreateTransformed(solid3, transform));
                            }
                            catch (Exception)
                            {
                                // Any failure while building the box, such as a zero-length edge
                                // or zero height, is swallowed, and this element is simply left
                                // out of the preview.
                                ;
                            }                         
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the outline of the combined bounding box of all elements as two rectangles, one
        /// where the elements are now and one at their transformed place, picking the rectangle's
        /// plane from the active view.
        /// </summary>
        private static void CreateTemporaryRectanglesForElements(Document revitDocument,
                                                                 ICollection<ElementId> allElementIds,
                                                                 XYZ startPosition,
                                                                 Transform transform,
                                                                 ref List<GeometryObject> geometryObjects)
        {
            if (revitDocument == null || allElementIds == null || startPosition == null || 
                transform == null || geometryObjects == null)
            {
                return;
            }
            //  BoundingBox对于MEP管线系统构件的结果可能有点偏小，
            //  例如管线系统的起点和终点刚好竖直，那么会被Revit认为与BasisX, Plane(0, y, z), Plane (0, -y, z)平行(或垂直)，
            //  从而会直接跳过，不会被考虑到的;
            //  第二种情况，对于MEP管线系统构件，bounding box的任意方向distant会被认为是0，例如
            //  如果管线系统的起点和终点都位于coordinates(x, x, z1)和coordinates(x, x, z2)则会出现错误.
            Welvidor.RevitAPI.Geometry.BoundingBox boundingBox = null;
            // The combined box stays null when no element has a bounding box, and then nothing is
            // drawn.
            CalculateBoundingBox(revitDocument, allElementIds, ref boundingBox);
            if (boundingBox == null)
            {
                return;
            }
            double maxX = boundingBox.MaxX;
            double minX = boundingBox.MinX;
            double maxY = boundingBox.MaxY;
            double minY = boundingBox.MinY;
            double maxZ = boundingBox.MaxZ;
            double minZ = boundingBox.MinZ;
            // Extents along each axis in Revit's internal feet, compared with the tolerance below.
            double distX = maxX - minX;
            double distY = maxY - minY;
            double distZ = maxZ - minZ;
            //  Revit里面默认用英尺来计算长度， 1 mm = 0.0032808399 反向英尺
            double m_Length_Tolerance = 0.00984251968503937;
            // All three extents must reach the tolerance, roughly 3 mm in feet; a box flat along
            // any axis, such as a run lying entirely at one height with distZ near 0, produces no
            // rectangles.
            if (distX >= m_Length_Tolerance && distY >= m_Length_Tolerance && distZ >= m_Length_Tolerance)
            {
                // Views other than 3D views get a rectangle facing the viewer; 3D views always get
                // a horizontal one.
                View3D view3d = revitDocument.ActiveView as View3D;
                if (view3d == null)
                {
                    // The rectangle lies in the plane perpendicular to the view direction, placed
                    // at startPosition's coordinate along that direction.
                    XYZ viewDirection = revitDocument.ActiveView.ViewDirection;
                    // A view looking along Z, such as a plan, gets the X-Y footprint of the box at
                    // startPosition.Z.
                    if (CRevGeomUtils.isParallel(XYZ.BasisZ, viewDirection, 0.1))
                    {
                        XYZ corner1 = new XYZ(minX, minY, startPosition.Z);
                        XYZ corner2 = new XYZ(maxX, minY, startPosition.Z);
                        XYZ corner3 = new XYZ(maxX, maxY, startPosition.Z);
                        XYZ corner4 = new XYZ(minX, maxY, startPosition.Z);
                        CreateTwoRectangles(corner1, corner2, corner3, corner4, transform, ref geometryObjects);
                        return;
                    }
                    else if (CRevGeomUtils.isParallel(XYZ.BasisY, viewDirection, 0.1))
                    {
                        // A view looking along Y gets the X-Z outline at startPosition.Y.
                        XYZ corner1 = new XYZ(minX, startPosition.Y, minZ);
                        XYZ corner2 = new XYZ(maxX, startPosition.Y, minZ);
                        XYZ corner3 = new XYZ(maxX, startPosition.Y, maxZ);
                        XYZ corner4 = new XYZ(minX, startPosition.Y, maxZ);
                        CreateTwoRectangles(corner1, corner2, corner3, corner4, transform, ref geometryObjects);
                        return;
                    }
                    else if (CRevGeomUtils.isParallel(XYZ.BasisX, viewDirection, 0.1))
                    {
                        // A view looking along X gets the Y-Z outline at startPosition.X.
                        XYZ corner1 = new XYZ(startPosition.X, minY, minZ);
                        XYZ corner2 = new XYZ(startPosition.X, maxY, minZ);
                        XYZ corner3 = new XYZ(startPosition.X, maxY, maxZ);
                        XYZ corner4 = new XYZ(startPosition.X, minY, maxZ);
                        CreateTwoRectangles(corner1, corner2, corner3, corner4, transform, ref geometryObjects);
                        return;
                    }
                    // A view direction not close to any axis adds no geometry.
                    return;
                }
                else
                {
                    // In 3D views the X-Y footprint at startPosition.Z is used, whatever the
                    // camera direction.
                    XYZ corner1 = new XYZ(minX, minY, startPosition.Z);
                    XYZ corner2 = new XYZ(maxX, minY, startPosition.Z);
                    XYZ corner3 = new XYZ(maxX, maxY, startPosition.Z);
                    XYZ corner4 = new XYZ(minX, maxY, startPosition.Z);
                    CreateTwoRectangles(corner1, corner2, corner3, corner4, transform, ref geometryObjects);
                }
            }
        }

        /// <summary>
        /// Merges the bounding boxes of all resolvable elements into one box, assigned to
        /// resultBoundingBox; elements without a box are skipped.
        /// </summary>
        private static void CalculateBoundingBox(Document revitDocument,
                                                 ICollection<ElementId> allElementIds,
                                                 ref Welvidor.RevitAPI.Geometry.BoundingBox resultBoundingBox)
        {
            if (revitDocument == null || allElementIds == null)
            {
                return;
            }
            // Reset here so that a list where no element has a box yields null rather than a stale
            // box.
            resultBoundingBox = null;
            foreach (ElementId elementId in allElementIds)
            {
                Element element = revitDocument.GetElement(elementId);
                if (element != null)
                {
                    BoundingBoxXYZ eleBoundingBox = element.get_BoundingBox(null);
                    if (eleBoundingBox != null)
                    {
                        // The first box found seeds the result, and each later one is merged into
                        // it.
                        if (resultBoundingBox == null)
                        {
                            resultBoundingBox = new Welvidor.RevitAPI.Geometry.BoundingBox(eleBoundingBox);
                        }
                        else
                        {
                            resultBoundingBox.Merge(new Welvidor.RevitAPI.Geometry.BoundingBox(eleBoundingBox));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds eight lines to geometryObjects: the rectangle corner1-corner4 as given, followed by
        /// the same rectangle moved by transform, so the preview shows both the original and the
        /// new location.
        /// </summary>
        private static void CreateTwoRectangles(XYZ corner1,
                                                XYZ corner2,
                                                XYZ corner3,
                                                XYZ corner4,
                                                Transform transform,
                                                ref List<GeometryObject> geometryObjects)
        {
            // Corners must be given in order around the rectangle; each line joins one corner to
            // the next, and the last closes the loop.
            Line line1 = Line.CreateBound(corner1, corner2);
            Line line2 = Line.CreateBound(corner2, corner3);
            Line line3 = Line.CreateBound(corner3, corner4);
            Line line4 = Line.CreateBound(corner4, corner1);
            geometryObjects.Add(line1);
            geometryObjects.Add(line2);
            geometryObjects.Add(line3);
            geometryObjects.Add(line4);

            // The corner parameters are overwritten with their transformed positions before the
            // second rectangle is built from them.
            corner1 = transform.OfPoint(corner1);
            corner2 = transform.OfPoint(corner2);
            corner3 = transform.OfPoint(corner3);
            corner4 = transform.OfPoint(corner4);
            line1 = Line.CreateBound(corner1, corner2);
            line2 = Line.CreateBound(corner2, corner3);
            line3 = Line.CreateBound(corner3, corner4);
            line4 = Line.CreateBound(corner4, corner1);
            geometryObjects.Add(line1);
            geometryObjects.Add(line2);
            geometryObjects.Add(line3);
            geometryObjects.Add(line4);
        }
    }
}
