/*
 * Runs an interactive, repeating command that moves straight MEP segments: it aligns them to one
 * height and, optionally, spaces them from a picked reference. runCommand opens a modeless
 * settings window, then loops: it snapshots the static
 * SegmentAdjustmentDirector.segmentAdjustmentData, picks a reference and the segments to adjust,
 * and applies spacing and alignment inside one transaction group. Heights are handled in
 * millimetres, converted from model feet with CRevConstants.feetToMM and back before moving. The
 * window stays usable while picking, so Esc ends the command only when no setting changed since
 * the pass began.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Utility;
using Welvidor.BelviLix.Modify;
using Welvidor.BelviLix.Common.Element;
using CalleRia;
using BelviLix.Modify.UI.ViewModels;
using BelviLix.Modify.UI;
using System.Windows.Forms;
using NorroVan;
using Welvidor.BelviLix.Features1;
using BelviLix.Plugins.RevitEx;
using SelvaLin;
using PrivoVio;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Features1
{
    public partial class SegmentAdjustmentInterface
    {
        /// <summary>
        /// Enum for marking the element space defined by 4 directions.
        /// </summary>
        public enum SpacingDir
        {
            sLeft,
            sRight,
            sUp,
            sDown,
        }

        /// <summary>
        /// _uiApp is handed to PluginInit.Init at the start of runCommand; _uiDoc and _doc are
        /// fixed at construction, so the instance works on the document that was active when it was
        /// created.
        /// </summary>
        private UIApplication _uiApp;
        private UIDocument _uiDoc;
        private Document _doc;
        /// <summary>
        /// Created afresh by showUI; closeUI uses a null-conditional call, so it also works if
        /// showUI never ran.
        /// </summary>
        private SegmentAdjustmentDirector m_viewDirector;

        /// <summary>
        /// Constructor of SegmentAdjustmentInterface class.
        /// </summary>
        public SegmentAdjustmentInterface(UIApplication commandData)
        {
            // The parameter is the UIApplication itself; an active document must be open, because
            // its Document is read straight away.
            _uiApp = commandData;
            _uiDoc = commandData.ActiveUIDocument;
            _doc = _uiDoc.Document;
        }

        /// <summary>
        /// Run the command.
        /// </summary>
        public void runCommand()
        {
            try
            {
                // Runs once per command run, before the window opens, not once per pass of the
                // loop.
                Welvidor.BelviLix.Features1.PluginInit.Init(_uiApp);

                // The window is modeless, so it stays usable during the picks below and writes its
                // choices into segmentAdjustmentData, which each pass reads again.
                showUI();
                while (true)
                {
                    // Snapshot of the settings at the start of this pass. The picks use these
                    // values, and the cancel handlers compare them with the live values to tell a
                    // plain Esc, which quits, from an Esc after the user changed settings in the
                    // window, which restarts with the new settings.
                    Boolean isCheckDucts = SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckDucts;
                    Boolean isCheckPipes = SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckPipes;
                    Boolean isCheckCableTrays = SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckCableTrays;
                    Boolean isCheckConduits = SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckConduits;
                    Boolean IsCheckedAlignment = SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedAlignment;
                    Boolean IsCheckedSpacing = SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedSpacing;
                    Boolean IsElevationChecked = SegmentAdjustmentDirector.segmentAdjustmentData.IsElevationChecked;

                    // Target height in millimetres for alignment; it stays 0 unless alignment is
                    // on.
                    double displayElevation = 0;
                    RevitElement referenceRevitElement = null;

                    // A reference is needed for spacing, and for alignment when the height comes
                    // from the reference instead of a typed elevation. With only typed-elevation
                    // alignment, referenceRevitElement stays null and pickAlignmentElements runs
                    // with no reference and no direction check.
                    if (IsCheckedSpacing || (IsCheckedAlignment && !IsElevationChecked))
                    {
                        try
                        {
                            referenceRevitElement = pickReferenceElement(isCheckDucts, isCheckPipes,
                                isCheckCableTrays, isCheckConduits);
                            if (referenceRevitElement == null)
                            {
                                // Nothing was picked: start a new pass without touching the model.
                                continue;
                            }
                        }
                        catch (OperationUndoException)
                        {
                            // OperationUndoException restarts the pass, which reads the settings
                            // again.
                            continue;
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            // Esc with the same functions and the same segment kinds ends the loop
                            // and closes the window; if any of them changed, the pass restarts
                            // under the new settings. Example: if Pipes was ticked after the pass
                            // began, isCheckPipes differs from the live value, so Esc restarts
                            // instead of quitting.
                            if (IsCheckedAlignment == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedAlignment &&
                                    IsCheckedSpacing == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedSpacing &&
                                    IsElevationChecked == SegmentAdjustmentDirector.segmentAdjustmentData.IsElevationChecked)
                            {
                                if (isCheckDucts == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckDucts &&
                                isCheckPipes == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckPipes &&
                                isCheckCableTrays == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckCableTrays &&
                                isCheckConduits == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckConduits)
                                {
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                            // Any other failure during the pick ends the loop; the window is still
                            // closed below.
                            break;
                        }

                    }

                    // Picked after the reference, if there is one, so the reference's direction
                    // can limit which segments are accepted.
                    List<Element> alignmentElements = null;
                    try
                    {
                        alignmentElements = pickAlignmentElements(referenceRevitElement, isCheckDucts, isCheckPipes, isCheckCableTrays, isCheckConduits);
                    }
                    catch (OperationUndoException)
                    {
                        continue;
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        // Same Esc rule as for the reference pick: quit only when neither the
                        // functions nor the segment kinds changed.
                        if (IsCheckedAlignment == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedAlignment &&
                                    IsCheckedSpacing == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedSpacing &&
                                    IsElevationChecked == SegmentAdjustmentDirector.segmentAdjustmentData.IsElevationChecked)
                        {
                            if (isCheckDucts == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckDucts &&
                            isCheckPipes == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckPipes &&
                            isCheckCableTrays == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckCableTrays &&
                            isCheckConduits == SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckConduits)
                            {
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    // A null or empty selection shows a message, refreshes the active view and
                    // starts a new pass.
                    if (alignmentElements != null && alignmentElements.Count != 0)
                    {
                        // Neither spacing nor alignment is on, so there is nothing to do; the user
                        // is told and the pass restarts before any transaction is opened.
                        if (!IsCheckedSpacing && !IsCheckedAlignment)
                        {
                            string caption = NorroVanRes.ResourceManager.GetString("UISegmentAdjustment");
                            MessageBox.Show(
                                NorroVanRes.ResourceManager.GetString("SelectAtLeastOneFunctionInAdjustment"), caption);

                            _uiDoc.RefreshActiveView();

                            continue;
                        }

                        // Read after picking, so these two options reflect the window at this
                        // moment, not the snapshot taken at the top of the pass.
                        AlignmentOptionEnum alignmentOption = SegmentAdjustmentDirector.segmentAdjustmentData.AlignmentOption;
                        Boolean withInsulation = SegmentAdjustmentDirector.segmentAdjustmentData.IsWithInsulationChecked;

                        // Every move in this pass runs under this group. Assimilate merges them
                        // into a single undo step, and an exception rolls back all of them. If
                        // Start does not report Started, nothing is changed and the loop goes on
                        // to the next pass.
                        TransactionGroup trans = new TransactionGroup(_doc);
                        if ((trans.Start("Adjustment") == TransactionStatus.Started)) {
                            try
                            {
                                Dictionary<SpacingDir, SortedDictionary<double, Element>> elementSpacingDict = null;
                                // Spacing runs before alignment, so alignment reads the positions
                                // that spacing has just produced.
                                if (IsCheckedSpacing)
                                {
                                    elementSpacingDict = new Dictionary<SpacingDir, SortedDictionary<double, Element>>();

                                    // calculate and group elements space in 4 direction.
                                    GroupSpacingElementsInFourDirection(referenceRevitElement, alignmentElements, ref elementSpacingDict);

                                    string spacingValue = "";
                                    double roundValue = 0.0;
                                    if (SegmentAdjustmentDirector.segmentAdjustmentData.IsCenterToCenterChecked)
                                    {
                                        spacingValue = SegmentAdjustmentDirector.segmentAdjustmentData.CenterToCenterValue;
                                    }
                                    else
                                    {
                                        spacingValue = SegmentAdjustmentDirector.segmentAdjustmentData.EdgeToEdgeValue;
                                        if (SegmentAdjustmentDirector.segmentAdjustmentData.IsRoundChecked)
                                        {
                                            roundValue = SegmentAdjustmentDirector.segmentAdjustmentData.RoundValue;
                                        }
                                    }

                                    // calculate and spacing segments.
                                    CalculateAndSpacingSegments(referenceRevitElement, elementSpacingDict, SegmentAdjustmentDirector.segmentAdjustmentData.IsCenterToCenterChecked, Convert.ToDouble(spacingValue), roundValue);

                                }

                                if (IsCheckedAlignment)
                                {
                                    // Without a typed elevation, the target is the reference's
                                    // top, centre or bottom height. With one, CustomizedHeight is
                                    // used, and CalculateAndAlignmentSegments makes it relative to
                                    // each segment's level.
                                    if (!IsElevationChecked)
                                    {
                                        displayElevation = CalculateRefElementHeight(referenceRevitElement, alignmentOption, withInsulation);
                                    }
                                    else
                                    {

                                        displayElevation = SegmentAdjustmentDirector.segmentAdjustmentData.CustomizedHeight;

                                        // With a typed elevation the reference is aligned too,
                                        // because it is not the height source. A linked reference
                                        // is left out, because its element belongs to the linked
                                        // document and not to _doc.
                                        if (referenceRevitElement != null && !referenceRevitElement.IsLinkedElement())
                                        {
                                            alignmentElements.Add(referenceRevitElement.CurElement);
                                        }

                                    }

                                    EVerticalCrossingResult errorCode = EVerticalCrossingResult.eUnknown;

                                    // calculate and alignment segments
                                    errorCode = CalculateAndAlignmentSegments(alignmentElements, alignmentOption, displayElevation, withInsulation);

                                }
                                trans.Assimilate();

                            }
                            catch (Exception)
                            {
                                // Roll back only while the group is still open; the pass then
                                // restarts.
                                if (trans.GetStatus() == TransactionStatus.Started)
                                {
                                    trans.RollBack();
                                }
                                continue;
                            }

                        }

                    }
                    else
                    {
                        string caption = NorroVanRes.ResourceManager.GetString("UISegmentAdjustment");
                        MessageBox.Show(
                            NorroVanRes.ResourceManager.GetString("SelectAtLeastOneSegment"), caption);

                        _uiDoc.RefreshActiveView();

                        continue;
                    }
                }
                // Reached only through a break: Esc with unchanged settings, or an unexpected
                // failure in one of the two picks.
                closeUI();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Pick up reference element
        /// </summary>
        private RevitElement pickReferenceElement(bool isCheckDucts, bool isCheckPipes, bool isCheckCableTrays, bool isCheckConduits)
        {

            // Both filters apply the same reference validation and differ only in the second
            // constructor flag; PickObjectExt receives both.
            SelectionFilter refFilter = new SelectionFilter(_doc, false);
            refFilter.AddElementValidation(new SegmentAlignmentReferencePlaneFilterValidation(isCheckDucts, isCheckPipes, isCheckCableTrays, isCheckConduits));

            SelectionFilter linkRefFilter = new SelectionFilter(_doc, true);
            linkRefFilter.AddElementValidation(new SegmentAlignmentReferencePlaneFilterValidation(isCheckDucts, isCheckPipes, isCheckCableTrays, isCheckConduits));

            string prompt = NorroVanRes.ResourceManager.GetString("AlignmentReferenceElement");

            Reference pickRef = InteractionManager.PickObjectExt(_uiDoc, prompt, refFilter, linkRefFilter, true);

            // A null reference maps to null, which makes runCommand start a new pass.
            if (pickRef != null)
            {
                return pickRef.GetRevitElementByReference(_doc);
            }

            return null;
        }

        /// <summary>
        /// Pick up alignment segments.
        /// </summary>
        private List<Element> pickAlignmentElements(RevitElement refEle, bool isCheckDucts, bool isCheckPipes, bool isCheckCableTrays, bool isCheckConduits)
        {

            // add some validation
            SelectionFilter validationFilter = new SelectionFilter(_doc, false);
            // Only the segment kinds ticked in the snapshot can be picked.
            validationFilter.AddElementValidation(new SegmentCategoryFileterFilterValidation(isCheckDucts, isCheckPipes, isCheckCableTrays, isCheckConduits));
            // With a reference, its direction limits the picks: spacing alone accepts parallel
            // segments only, spacing with alignment also accepts perpendicular ones (validation
            // flag false), and alignment alone adds no direction check.
            if (refEle != null) //pick alignment elements
            {
                CRevCurveElement refCurve = new CRevCurveElement(refEle.CurElement);

                if (SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedSpacing && (!SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedAlignment))
                {
                    // just pick parallel curve elements.
                    validationFilter.AddElementValidation(new SegmentSpacingParallelOrVerticalValidation(refCurve.direction, true));
                }
                else if (SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedSpacing && SegmentAdjustmentDirector.segmentAdjustmentData.IsCheckedAlignment)
                {
                    // just pick parallel or vertical curve elements.
                    validationFilter.AddElementValidation(new SegmentSpacingParallelOrVerticalValidation(refCurve.direction, false));
                }

            }

            List<Element> resultElements = new List<Element>();
            string prompt = NorroVanRes.ResourceManager.GetString("AdjustmentOtherElements");
            List<Reference> selRefs = new List<Reference>();
            // The reference is passed to the picker in the initial reference list, then removed
            // from the result by UniqueId below, so it is never returned as a segment to move.
            if (refEle != null)
            {
                selRefs.Add(new Reference(refEle.CurElement));
            }

            IList<Reference> refList = InteractionManager.PickObjects(_uiDoc.Selection, ObjectType.Element, validationFilter, prompt, selRefs, true);
            foreach (Reference reference in refList)
            {
                // References whose element no longer resolves in _doc are skipped.
                Element curElement = _doc.GetElement(reference.ElementId);
                if (curElement == null)
                {
                    continue;
                }

                if (refEle != null && curElement.UniqueId == refEle.CurElement.UniqueId)
                {
                    continue;
                }

                resultElements.Add(curElement);
            }
            return resultElements;
        }


        /// <summary>
        /// Calculate and alignment segments.
        /// </summary>
        /// <param name="alignmentEles">Segments to align</param>
        /// <param name="alignmentOption">Alignment option</param>
        /// <param name="refHeight">Reference height (unit:mm)</param>
        /// <param name="withInsulation">Is true if insulation is included</param>
        /// <returns>Combined result of the vertical offset operations</returns>
        private EVerticalCrossingResult CalculateAndAlignmentSegments(List<Element> alignmentEles, AlignmentOptionEnum alignmentOption, double refHeight, bool withInsulation)
        {
            // Starts at eUnknown and is combined only with grouped-offset results, so it stays
            // eUnknown when every segment is moved by the first, direct transaction.
            EVerticalCrossingResult result = EVerticalCrossingResult.eUnknown;

            // Ids of segments and fittings already moved as part of a connected group; later list
            // entries with these ids are skipped, so a group is not offset twice.
            List<Int64> alignmentedPipeIds = new List<Int64>();
            foreach (Element alignmentPipe in alignmentEles)
            {
                // Reset for each segment, because a typed elevation makes the target depend on
                // each segment's own level.
                double tempRefHeight = refHeight;
                if (alignmentPipe != null && !alignmentedPipeIds.Contains(alignmentPipe.Id.GetValue()))
                {
                    // Stays 0.0 if alignmentOption matches none of the three cases, in which case
                    // the segment moves by the whole target height.
                    double eleHeight = 0.0;
                    CRevCurveElement pipeElement = new CRevCurveElement(alignmentPipe);
                    // Horizontal center height
                    if (alignmentOption == AlignmentOptionEnum.CenterLine)
                    {
                        // Only the start point's Z is read, converted from feet to millimetres.
                        eleHeight = pipeElement.startPoint.Z * CRevConstants.feetToMM;
                    }
                    // Top height.
                    else if (alignmentOption == AlignmentOptionEnum.Top)
                    {
                        if (withInsulation)
                        {
                            double basePointZ = pipeElement.startPoint.Z * CRevConstants.feetToMM;
                            // This branch adds half the outer height, so for the Top option the
                            // reference height is treated as the segment's centre plus half its
                            // height.
                            eleHeight = pipeElement.outerHeightWithInsulation_mm * 0.5 + basePointZ;
                        }
                        else
                        {
                            // Without insulation, the Top height is the insulated top minus
                            // iThickness, with iThickness converted by feetToMM in the same way as
                            // the Z coordinate.
                            double basePointZ = pipeElement.startPoint.Z * CRevConstants.feetToMM;
                            double centerHeight =  pipeElement.outerHeightWithInsulation_mm * 0.5 + basePointZ;
                            eleHeight = centerHeight - pipeElement.iThickness* CRevConstants.feetToMM;
                        }

                    }
                    // Bottom height.
                    else if (alignmentOption == AlignmentOptionEnum.Bottom)
                    {
                        if (withInsulation)
                        {
                            double basePointZ = pipeElement.startPoint.Z * CRevConstants.feetToMM;
                            eleHeight = basePointZ - pipeElement.outerHeightWithInsulation_mm * 0.5;
                        }
                        else
                        {
                            // Mirror of the Top case: the insulated bottom plus the converted
                            // iThickness.
                            double basePointZ = pipeElement.startPoint.Z * CRevConstants.feetToMM;
                            double centerHeight = basePointZ - pipeElement.outerHeightWithInsulation_mm * 0.5;
                            eleHeight = pipeElement.iThickness * CRevConstants.feetToMM + centerHeight;
                        }

                    }

                    // A typed elevation is measured from the segment's start level. Example: a
                    // level at 3000 mm and CustomizedHeight 2500 give a target of 5500 mm.
                    if (SegmentAdjustmentDirector.segmentAdjustmentData.IsElevationChecked)
                    {
                        tempRefHeight = GetElementReferenceLevelHight(alignmentPipe) + refHeight;

                    }

                    // First attempt: move only this segment, in its own transaction. If it
                    // commits, the loop goes on to the next segment, so the grouped offset below
                    // runs only when this transaction fails to start or commit. Ids of segments
                    // moved this way are not recorded.
                    using (Transaction tr = new Transaction(_doc))
                    {
                        if ((tr.Start("Move elements") == TransactionStatus.Started))
                        {
                            tr.SetErrorFailureHandling();


                            // The offset is the target minus the current height, converted back to
                            // feet. Example: a target of 3000 mm and a segment height of 2800 mm
                            // give +200 mm, that is 200 / feetToMM feet upward.
                            XYZ moveVec = new XYZ(0, 0, (tempRefHeight - eleHeight) / CRevConstants.feetToMM);
                            (alignmentPipe as MEPCurve).Location.Move(moveVec);

                            if (tr.Commit() == TransactionStatus.Committed)
                            {
                                continue;
                            }
                        }
                    }


                    double offsetValue = (tempRefHeight - eleHeight) / CRevConstants.feetToMM;

                    XYZ offsetXyz = new XYZ(0d, 0d, offsetValue);

                    // The elements from GetPipeAndFittingByElevation are the ones the vertical
                    // offset tool moves, and the ones recorded as done on success.
                    List<Element> eleList = alignmentPipe.GetPipeAndFittingByElevation();

                    OffsetInterfaceUtils instance = ModifyInterfaceManager.GetInstance().VerticalOffset;
                    // The results are combined with OR across all segments; the fallback below
                    // looks at this segment's own result.
                    EVerticalCrossingResult curResult = instance.GroupAndConnectMEPSegmentsInTrans(eleList, offsetXyz, true);
                    result |= curResult;
                    // When the grouped offset does not report eOK, only this segment is moved
                    // directly and nothing is recorded, so its connected elements can still be
                    // handled as later list entries.
                    if (curResult != EVerticalCrossingResult.eOK)
                    {
                        using (Transaction tr = new Transaction(_doc))
                        {
                            if ((tr.Start("Move elements") == TransactionStatus.Started))
                            {
   
                                XYZ moveVec = new XYZ(0, 0, offsetValue);
                                (alignmentPipe as MEPCurve).Location.Move(moveVec);

                                tr.Commit();

                            }
                        }

                        continue;
                    }
                    else
                    {
                        // On success every element of the group is recorded, skipping nulls and
                        // ids already in the list.
                        foreach (Element ele in eleList)
                        {
                            if (ele != null)
                            {
                                Int64 id = ele.Id.GetValue();
                                if (!alignmentedPipeIds.Contains(id))
                                {
                                    alignmentedPipeIds.Add(id);
                                }
                            }
                        }
                    }
                }
            }

            return result;


        }

        /// <summary>
        /// Calculate the reference element height.
        /// </summary>
        /// <param name="revElem">Reference element</param>
        /// <param name="alignmentOption">Alignment option</param>
        /// <param name="withInsulation">Is true if insulation is included</param>
        /// <returns>The reference height (unit:mm)</returns>
        private double CalculateRefElementHeight(RevitElement revElem, AlignmentOptionEnum alignmentOption, bool withInsulation)
        {
            // Returns 0.0 for an option matching none of the three cases, or when the curve
            // wrapper converts to false.
            double eleHeight = 0.0;
            // Segments use their start point; any other element is read as a ReferencePlane in the
            // else branch.
            if (revElem.CurElement.isSupportedMEPSegment())
            {
                CRevCurveElement tempRefEle = new CRevCurveElement(revElem.CurElement);
                if (!(bool)tempRefEle)
                {
                    return 0.0;
                }
                // about transform.
                XYZ startPt = tempRefEle.startPoint;
                // The point of a linked element is mapped into host coordinates, so its height
                // matches the host segments being aligned; identity transforms are skipped.
                if (revElem.IsLinkedElement() && !revElem.TotalTransform.IsIdentity)
                {
                    startPt = revElem.TotalTransform.OfPoint(startPt);
                }

                double basePointZ = startPt.Z * CRevConstants.feetToMM;

                // Horizontal center height
                if (alignmentOption == AlignmentOptionEnum.CenterLine)
                {
                    eleHeight = basePointZ;
                }
                // Top height.
                else if (alignmentOption == AlignmentOptionEnum.Top)
                {
                    // Unlike CalculateAndAlignmentSegments, the no-insulation case here uses the
                    // bare height for rectangular segments and the outer diameter for others.
                    // Example: centre at 3000 mm with a rectangular height of 400 mm gives Top
                    // 3200 mm and Bottom 2800 mm.
                    if (withInsulation)
                    {
                        eleHeight = tempRefEle.outerHeightWithInsulation_mm * 0.5 + basePointZ;
                    }
                    else
                    {
                        if (tempRefEle.isRectangularCurve())
                        {
                            eleHeight = tempRefEle.height_mm * 0.5 + basePointZ;
                        }
                        else
                        {
                            eleHeight = tempRefEle.outerDiameter_mm * 0.5 + basePointZ;
                        }
                    }

                }
                // Bottom height.
                else if (alignmentOption == AlignmentOptionEnum.Bottom)
                {
                    if (withInsulation)
                    {
                        eleHeight = basePointZ - tempRefEle.outerHeightWithInsulation_mm * 0.5;
                    }
                    else
                    {
                        if (tempRefEle.isRectangularCurve())
                        {
                            eleHeight = basePointZ - tempRefEle.height_mm * 0.5;
                        }
                        else
                        {
                            eleHeight = basePointZ - tempRefEle.outerDiameter_mm * 0.5;
                        }
                    }

                }
            }
            else
            {
                // Only the Z of the plane's bubble end is used, after the same link transform.
                XYZ tempReferEnd = (revElem.CurElement as ReferencePlane).BubbleEnd;

                // about transform.
                if (revElem.IsLinkedElement() && !revElem.TotalTransform.IsIdentity)
                {
                    tempReferEnd = revElem.TotalTransform.OfPoint(tempReferEnd);
                }

                eleHeight = tempReferEnd.Z * CRevConstants.feetToMM;
            }


            return eleHeight;
        }

        /// <summary>
        /// Get the element reference level hight
        /// </summary>
        /// <param name="ele">Element whose reference level is used</param>
        /// <returns>The reference level elevation (unit:mm)</returns>
        private double GetElementReferenceLevelHight(Element ele)
        {
            double levelHeight = 0.0;
            // Returns 0.0 when the start-level parameter is missing or does not point to a Level;
            // otherwise the level's ProjectElevation converted to millimetres.
            Parameter refLevelPara = ele.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM);
            if (refLevelPara == null)
            {
                return 0.0;
            }

            Level refLevel = _doc.GetElement(refLevelPara.AsElementId()) as Level;
            if (refLevel != null)
            {
                levelHeight = refLevel.ProjectElevation * CRevConstants.feetToMM;
            }

            return levelHeight;
        }

        /// <summary>
        /// Get the spacing between surface and start/end plane
        /// </summary>
        /// <param name="curveElement">Curve Element</param>
        /// <param name="isRef">Is true if this element is reference element</param>
        /// <param name="sDir">Spacing direction</param>
        /// <param name="dirXYZ">Direction XYZ</param>
        /// <returns>The distance between element surface and its start/end plane(unit:mm)</returns>
        private double GetSpacingForCenterToEdge(CRevCurveElement curveElement, bool isRef,
                                                                SpacingDir sDir, XYZ dirXYZ)
        {
            double spacingValue = 0.0;
            // The result is the distance from the centre line to the outer face on the sDir side.
            // Round segments use half the insulated outer height in every direction.
            if (curveElement.isRound())
            {
                spacingValue = curveElement.outerHeightWithInsulation_mm * 0.5;
            }
            else
            {
                if (curveElement.isVertical())
                {
                    // A vertical rectangular segment whose normal is parallel to dirXYZ, within
                    // tolerance 0.1, faces that direction with its height side; otherwise its
                    // width side plus insulation is used.
                    if (CRevGeomUtils.isParallel(curveElement.normal, dirXYZ, 0.1))
                    {
                        spacingValue = curveElement.outerHeightWithInsulation_mm * 0.5;
                    }
                    else
                    {
                        // The outer height minus the bare height is the insulation added across
                        // the section; adding it to the width gives the insulated width. Example:
                        // width 400, height 200 and outer height 250 give (400 + 50) / 2 = 225 mm.
                        double heightInsulationDiff = curveElement.outerHeightWithInsulation_mm
                                                                - curveElement.height_mm;
                        spacingValue = (curveElement.width_mm + heightInsulationDiff) * 0.5;
                    }
                }
                else // Horizontal pipe and other element.
                {
                    // left or right
                    if ((sDir == SpacingDir.sLeft) || (sDir == SpacingDir.sRight))
                    {
                        double heightInsulationDiff = curveElement.outerHeightWithInsulation_mm
                                                                 - curveElement.height_mm;
                        spacingValue = (curveElement.width_mm + heightInsulationDiff) * 0.5;
                    }
                    else if ((sDir == SpacingDir.sUp) || (sDir == SpacingDir.sDown))
                    {
                        // Up or down: ducts use the insulated height, cable trays the bare height,
                        // and other kinds leave 0.0.
                        if (curveElement.isDuct())
                        {
                            spacingValue = curveElement.outerHeightWithInsulation_mm * 0.5;
                        }
                        else if (curveElement.isCableTray())
                        {
                            spacingValue = curveElement.height_mm * 0.5;
                        }
                    }
                }
            }

            return spacingValue;
        }
  

        /// <summary>
        /// Show the Segment Adjustment Modeless UI
        /// </summary>
        /// <returns>True if UI is successfully displayed.</returns>
        private Boolean showUI()
        {
            // A new director is made on each call. The window opens at the position filled in by
            // GetModelessWindowPos, which starts from 0,0; the method always returns true.
            m_viewDirector = new SegmentAdjustmentDirector();

            double UIPosX;
            double UIPosY;
            UIPosX = UIPosY = 0.0;
            RevitModifyInteraction.GetModelessWindowPos(_uiDoc, ref UIPosX, ref UIPosY);
            m_viewDirector.showModeless(UIPosX, UIPosY);

            return true;
        }

        /// <summary>
        /// Close the Segment Adjustment Modeless UI
        /// </summary>
        /// <returns>True if UI is successfully closed.</returns>
        private Boolean closeUI()
        {
            m_viewDirector?.closeModeless();

            return true;
        }
    }
}
