/*
 * Connects a user's selected MEP curve segments in the active Revit document (ducts, pipes or
 * cable trays, judged by the isDuct/isCableTray/isRound checks). connectMainSegmentsInternal picks
 * a style routine for the given ConnectStyle and runs it inside a TransactionGroup, retrying once
 * with a recomputed style if the first pass fails. Each style routine opens its own Transaction,
 * wraps the elements in CRevCurveElement, calls a placement helper and then commits or rolls back,
 * reporting a ConnectState. The placement helpers rotate a tee, cross, reducer or zigzag family
 * instance onto the curve connectors, size its connectors under the en-US culture, then move the
 * curve ends onto it and join them directly or through a transition. Fittings found between the
 * segments before connecting are deleted afterwards if nothing is attached to them any more, and
 * m_isTryingSecondTime is shared between the retry loop and the tolerance helper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common.Element;
using CalleRia;
using BelviLix.Modify;
using BelviLix.Modify.UI;
using BelviLix.Plugins.RevitEx;


namespace Welvidor.BelviLix.Modify
{
    public partial class SegmentConnectInterfaceUtils
    {
        /// <summary>
        /// Kept so getCurDoc can re-read the active document on every call; m_document is only the
        /// fallback for when no active UI document is available.
        /// </summary>
        private Autodesk.Revit.UI.UIApplication m_uiApplication;
        private Autodesk.Revit.UI.UIDocument m_uiDocument;
        private Autodesk.Revit.DB.Document m_document;
        /// <summary>
        /// Fixed subfolder name, joined to the program-data path in the constructor to build
        /// m_RFAPath, which is where LoadAndGetSymbolByRfaFileName looks for fitting families.
        /// </summary>
        private string RFAFolder;
        private string m_RFAPath;
        /// <summary>
        /// Defaults to true, so transactions get the error failure handling unless
        /// SetIgnoreErrorWaring(false) is called first.
        /// </summary>
        private bool m_ignoreErrorWaring = true;
        /// <summary>
        /// True only while the second pass of connectMainSegmentsInternal runs its style routine;
        /// getToleranceForOverlappedTwoLine reads it to widen its tolerance on that pass.
        /// </summary>
        private bool m_isTryingSecondTime = false;

        /// <summary>
        /// Needs an active UI document: both m_uiDocument and m_document are read from
        /// uiApp.ActiveUIDocument, so a null there throws here. For a programdataPath P, m_RFAPath
        /// becomes P + "\ModifyRFAs\", with a trailing backslash so file names can be appended
        /// directly.
        /// </summary>
        public SegmentConnectInterfaceUtils(Autodesk.Revit.UI.UIApplication uiApp, string programdataPath)
        {
            m_uiApplication = uiApp;
            m_uiDocument = uiApp.ActiveUIDocument;
            m_document = uiApp.ActiveUIDocument.Document;

            this.RFAFolder = "ModifyRFAs";
            m_RFAPath = programdataPath + "\\" + RFAFolder + "\\";
        }

        /// <summary>
        /// Makes at most two attempts. Each one runs in a TransactionGroup that is either
        /// assimilated on success or rolled back before the next try. angleSelected and switchAngle
        /// arrive in degrees. mainSegments must hold as many elements as the chosen style indexes,
        /// for example four for the four-segment styles. The method returns Successful, the failing
        /// style's state after the second try, or UnkownError when anything throws.
        /// </summary>
        public ConnectState connectMainSegmentsInternal(ConnectStyle connectStyle, List<Element> mainSegments, double angleSelected, bool canSelectOtherAngle, 
                                                            double switchAngle, TalroRiottings mcFittings)
        {
            // Named constant for true. The later check compares m_isTryingSecondTime against it
            // instead of testing the flag directly.
            bool bTRUE = true;
            ConnectState connectState = ConnectState.UnkownError;

            // Clears a static flag on PrivoVio.RevitTransactionInteraction before any transaction
            // starts. Because it is static, the change stays in place for all later users of that
            // class, not only this call.
            PrivoVio.RevitTransactionInteraction.g_canUseFailureDefinitionId = false;

            // User select other angle fitting, so both two connect fittings be created.
            double angleToFlatten = angleSelected * Math.PI / 180;
            // Degree-to-radian conversion: for example 45 becomes about 0.7854 and 60 becomes
            // about 1.0472.
            double angleToFlattenOther = switchAngle * Math.PI / 180;

            // The selected angle always sits at index 0. The switch angle is added as a second
            // option only when switching is allowed and the two differ by more than 0.0001 rad.
            // With 45 and 60 the list is {0.7854, 1.0472}; with 45 and 45 it holds only 0.7854.
            List<double> angleOptions = new List<double>();
            angleOptions.Insert(0, angleToFlatten);
            if (canSelectOtherAngle && (Math.Abs(angleToFlatten - angleToFlattenOther) > 0.0001))
                angleOptions.Add(angleToFlattenOther);

            // At most two passes, numbered 0 and 1. The count rises only when a style returns a
            // non-successful state without throwing. An exception ends the loop at once, and a
            // successful state ends it through the while condition.
            int tryConnectCount = 0;
            while (tryConnectCount <= 1 && connectState != ConnectState.Successful)
            {
                // On the retry the style is recomputed from the segments by
                // checkSegmentConnectStyle rather than reusing the caller's value, and the flag is
                // raised so the overlap tolerance is doubled for this pass.
                if (tryConnectCount == 1)
                {
                    m_isTryingSecondTime = true;
                    connectStyle = checkSegmentConnectStyle(mainSegments);
                }

                // Groups the style routine's own transaction with the later deletion transaction,
                // so a single RollBack undoes both and Assimilate merges them into one undo step.
                TransactionGroup trGroup = new TransactionGroup(this.getCurDoc(), "Delete and connect");

                try
                {
                    trGroup.Start("Delete and connect fitting");

                    // Fittings are gathered before connecting because the style routines change
                    // the connector neighbours that the traversal follows.
                    var commonFittings = GetCommonFittings(mainSegments);
                    // Only the parallel-not-concentric and the non-coplanar styles receive
                    // angleOptions; the other styles take just the segments and mcFittings.
                    switch (connectStyle)
                    {
                        case ConnectStyle.TwoParallelConcentric:
                            {
                                connectState = connectStyleTwoParallelConcentric(mainSegments, mcFittings);
                                break;
                            }
                        case ConnectStyle.TwoParallelNotConcentric:
                            {
                                connectState = connectStyleTwoParallelNotConcentric(mainSegments, angleOptions, mcFittings ,true);
                                break;
                            }
                        case ConnectStyle.TwoCoplaneElbow:
                            {
                                connectState = connectStyleTwoCoplaneIntersection(mainSegments, mcFittings);
                                break;
                            }
                        case ConnectStyle.TwoCoplaneBranch:
                            {
                                connectState = connectStyleTwoCoplaneBranch(mainSegments, mcFittings);
                                break;
                            }
                        case ConnectStyle.ThreeCoplaneBranch:
                            {
                                connectState = connectStyleThreeCoplaneBranch(mainSegments, mcFittings);
                                break;
                            }
                        case ConnectStyle.FourCoplaneBranch:
                            {
                                connectState = connectStyleFourCoplaneBranch(mainSegments, mcFittings);
                                break;
                            }
                        case ConnectStyle.TwoNonCoplanar:
                            {
                                connectState = connectStyleTwoNonCoplanar(mainSegments, angleOptions, mcFittings);
                                break;
                            }
                        case ConnectStyle.ThreeNonCoplanar:
                            {
                                connectState = connectStyleThreeNonCoplanar(mainSegments, angleOptions, mcFittings);
                                break;
                            }
                        case ConnectStyle.FourNonCoplanar:
                            {
                                connectState = connectStyleFourNonCoplanar(mainSegments, angleOptions, mcFittings);
                                break;
                            }
                        default:
                            // An unhandled style throws. The outer catch turns that into a
                            // rolled-back group and an UnkownError result.
                            throw new InvalidOperationException();
                    }

                    // The flag is cleared as soon as the style routine returns, so it is true only
                    // during the routine's own work on the retry pass.
                    if (m_isTryingSecondTime == bTRUE)
                        m_isTryingSecondTime = false;

                    // On success a separate transaction removes the fittings collected earlier
                    // that the new connection left orphaned. On failure the whole group is
                    // discarded and the counter moves on to the retry.
                    if (connectState == ConnectState.Successful)
                    {
                        Transaction trans = new Transaction(this.getCurDoc(), "Delete fitting");
                        try
                        {
                            trans.Start("Delete fitting");
                            // Invalid ids and ids whose element no longer exists are skipped. A
                            // fitting that still has any end neighbour is kept, because it is
                            // still connected to something; only fittings with no attached
                            // neighbours are deleted.
                            foreach (var id in commonFittings)
                            {
                                if(id == ElementId.InvalidElementId)
                                    continue;
                                var ele = m_document.GetElement(id);
                                if (ele == null)
                                    continue;
                                CRevElement rePart = new CRevElement(ele);
                                CRevConnectorSet neiSet = rePart.endNeighbours;
                                if (neiSet != null && neiSet.size > 0)
                                    continue;
                                this.getCurDoc().Delete(id);
                            }

                            trans.Commit();
                        }
                        catch (Exception ex)
                        {
                            if(trans.HasStarted())
                                trans.RollBack();

                            // Rethrows after rolling back the deletion, so the outer catch also
                            // rolls back the group and reports UnkownError.
                            throw ex;
                        }

                        // Assimilate merges the group into one undo entry. If it does not report
                        // Committed, the loop still stops, because connectState is already
                        // Successful and the while condition fails, so Successful is returned.
                        TransactionStatus ttStatus = trGroup.Assimilate();
                        if (ttStatus == TransactionStatus.Committed)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Undoes everything the failed style routine did before the second pass
                        // recomputes the style and tries again.
                        trGroup.RollBack();
                        tryConnectCount++;
                    }

                }
                catch (Exception)
                {
                    // Any exception from the style routine, the deletion or the group itself ends
                    // all retries; the group is rolled back only if it was actually started.
                    if (trGroup.HasStarted())
                        trGroup.RollBack();

                    connectState = ConnectState.UnkownError;
                    break;
                }
            }

            return connectState;
        }

        /// <summary>
        /// Joins two parallel, concentric segments, mainSegments[0] and mainSegments[1]. If their
        /// shape and dimensions match, it joins them directly; otherwise it inserts a transition.
        /// The method commits its own transaction on success. It returns NoFittinginProject when
        /// the routing preferences offer no transition for a valid segment, RevitCommitError when
        /// the commit fails, and UnkownError otherwise.
        /// </summary>
        public ConnectState connectStyleTwoParallelConcentric(List<Element> mainSegments, TalroRiottings mcFittings)
        {
            Element firstElement = mainSegments[0];
            Element secondElement = mainSegments[1];

            ConnectState connectState = ConnectState.UnkownError;

            Transaction trans = new Transaction(getCurDoc(), "Connect");
            if (trans.Start() == TransactionStatus.Started)
            {
                // SetErrorFailureHandling checks the same flag again, so this outer check only
                // skips the call.
                if (m_ignoreErrorWaring)
                   this.SetErrorFailureHandling(trans);

                try
                {
                    CRevCurveElement firstCurve = new CRevCurveElement(firstElement);
                    CRevCurveElement secondCurve = new CRevCurveElement(secondElement);

                    // A direct join needs both the same Shape and equal dimensions. For example,
                    // two round segments of different diameters fail this test and take the
                    // transition branch.
                    if (firstCurve.dimensions.Shape == secondCurve.dimensions.Shape && firstCurve.dimensions.Equals(secondCurve.dimensions))
                    {
                        var connectedResult = firstCurve.join(secondCurve);
                        if (connectedResult == true)
                        {
                            TransactionStatus ttStatus = trans.Commit();
                            if (ttStatus == TransactionStatus.Committed)
                            {
                                connectState = ConnectState.Successful;
                                return connectState;
                            }
                            else
                            {
                                connectState = ConnectState.RevitCommitError;
                            }
                        }
                    }
                    else
                    {
                        // Uses the reducer chosen by ConnectTwoSegmentsWithTransition according to
                        // the mcFittings options. A successful placement is committed straight
                        // away.
                        bool ret = ConnectTwoSegmentsWithTransition(firstCurve, secondCurve, mcFittings);
                        if (ret == true)
                        {
                            TransactionStatus ttStatus = trans.Commit();
                            if (ttStatus == TransactionStatus.Committed)
                            {
                                connectState = ConnectState.Successful;
                                return connectState;
                            }
                            else
                            {
                                connectState = ConnectState.RevitCommitError;
                            }
                        }

                        // Reached after the transition failed or its commit failed. If any valid
                        // segment's curve type has no active Transitions fitting for its
                        // dimensions, the missing family is reported instead of a generic error.
                        // Invalid wrappers are not checked.
                        if ((firstCurve.isValid && firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Transitions, firstCurve.dimensions) == null) ||
                            (secondCurve.isValid && secondCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Transitions, secondCurve.dimensions) == null))
                        {
                            connectState = ConnectState.NoFittinginProject;
                            if(trans.GetStatus() == TransactionStatus.Started)
                                trans.RollBack();
                            return ConnectState.NoFittinginProject;
                        }
                    }

                    // Covers a failed join or a failed transition that found fittings available.
                    // The transaction is still open, so it is rolled back and the default
                    // UnkownError is returned.
                    if (trans.GetStatus() == TransactionStatus.Started)
                        trans.RollBack();
                }
                catch (Exception)
                {
                    // Rolls back only if the transaction is still in the Started state.
                    // connectState is forced to UnkownError even if an earlier step had set it to
                    // RevitCommitError.
                    if (trans.GetStatus() == TransactionStatus.Started)
                        trans.RollBack();

                    connectState = ConnectState.UnkownError;
                }
            }

            return connectState;
        }

        /// <summary>
        /// Connects four coplanar segments with a cross fitting. It first reorders them so the
        /// first curve has a collinear partner. Then it tests, in turn, whether the second, third
        /// or fourth curve is parallel to and on the same line as the first. For the first
        /// collinear pair it finds, it chooses main and branch runs by area and calls
        /// ConnectFourSegmentsWithCrossFitting. Each failed pair falls through to the next test in
        /// the same transaction; on the first success it commits and returns.
        /// </summary>
        public ConnectState connectStyleFourCoplaneBranch(List<Element> mainSegments, TalroRiottings mcFittings)
        {
            CRevCurveElement firstCurve, secondCurve, thirdCurve, fouthCurve;
            Element firstEle = mainSegments[0];
            Element secondEle = mainSegments[1];
            Element thirdEle = mainSegments[2];
            Element fouthEle = mainSegments[3];

            ConnectState connectState = ConnectState.UnkownError;

            Transaction trans = new Transaction(getCurDoc(), "Connect");
            try
            {
                if (trans.Start() == TransactionStatus.Started)
                {
                    this.SetErrorFailureHandling(trans);

                    firstCurve = new CRevCurveElement(firstEle);
                    secondCurve = new CRevCurveElement(secondEle);
                    thirdCurve = new CRevCurveElement(thirdEle);
                    fouthCurve = new CRevCurveElement(fouthEle);

                    // Reordering step. If the second curve is parallel to neither the third nor
                    // the fourth, but the third and fourth are parallel to each other, then the
                    // first and third swap places. If the second is parallel to the third or to
                    // the fourth, then the first and second swap places instead. In every other
                    // case the order stays as given.
                    if (!CRevGeomUtils.isParallel(secondCurve.direction, thirdCurve.direction, 0.1) &&
                        !CRevGeomUtils.isParallel(secondCurve.direction, fouthCurve.direction, 0.1))
                    {
                        if (CRevGeomUtils.isParallel(thirdCurve.direction, fouthCurve.direction, 0.1))
                        {
                            thirdCurve = new CRevCurveElement(firstEle);
                            firstCurve = new CRevCurveElement(thirdEle);
                        }
                    }
                    else
                    {
                        firstCurve = new CRevCurveElement(secondEle);
                        secondCurve = new CRevCurveElement(firstEle);
                    }

                    // The cross call takes the main pair first, larger area first, then the branch
                    // pair, smaller area first. The main run is the pair holding a member at least
                    // as large as both curves of the other pair. Example: first and second
                    // collinear with areas 0.5 and 0.3, third 0.4, fourth 0.2. Here 0.5 is at
                    // least both branch areas, and 0.4 < 0.2 is false, so the call is (first,
                    // second, fourth, third).
                    if (CRevGeomUtils.isParallel(firstCurve.direction, secondCurve.direction, 0.1) &&
                        GeomUtils.isTwoElementOnLine(firstCurve,secondCurve))
                    {
                        if((Geometry.Greaterthan_Or_Equal(firstCurve.dimensions.Area(), thirdCurve.dimensions.Area()) && Geometry.Greaterthan_Or_Equal(firstCurve.dimensions.Area(), fouthCurve.dimensions.Area())) || 
                            (Geometry.Greaterthan_Or_Equal(secondCurve.dimensions.Area(), thirdCurve.dimensions.Area()) && Geometry.Greaterthan_Or_Equal(secondCurve.dimensions.Area(), fouthCurve.dimensions.Area())))
                        {
                            if(Geometry.Greaterthan_Or_Equal(firstCurve.dimensions.Area(), secondCurve.dimensions.Area()))
                            {
                                if(thirdCurve.dimensions.Area() < fouthCurve.dimensions.Area())
                                {
                                    if(ConnectFourSegmentsWithCrossFitting(firstCurve, secondCurve, thirdCurve, fouthCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                                else
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(firstCurve, secondCurve, fouthCurve, thirdCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (thirdCurve.dimensions.Area() < fouthCurve.dimensions.Area())
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(secondCurve, firstCurve, thirdCurve, fouthCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                                else
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(secondCurve, firstCurve, fouthCurve, thirdCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                            }
                        }
                        else if (Geometry.Greaterthan_Or_Equal(thirdCurve.dimensions.Area(), fouthCurve.dimensions.Area()))
                        {
                            if (firstCurve.dimensions.Area() < secondCurve.dimensions.Area())
                            {
                                if (ConnectFourSegmentsWithCrossFitting(thirdCurve, fouthCurve, firstCurve, secondCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                            else
                            {
                                if (ConnectFourSegmentsWithCrossFitting(thirdCurve, fouthCurve, secondCurve, firstCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (firstCurve.dimensions.Area() < secondCurve.dimensions.Area())
                            {
                                if (ConnectFourSegmentsWithCrossFitting(fouthCurve, thirdCurve, firstCurve, secondCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                            else
                            {
                                if (ConnectFourSegmentsWithCrossFitting(fouthCurve, thirdCurve, secondCurve, firstCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                        }
                        // After every attempt for this pairing has failed, a missing Crosses
                        // routing preference for any valid curve ends the routine with
                        // NoFittinginProject. Otherwise control continues to the next collinearity
                        // test in the same open transaction.
                        if ((firstCurve.isValid && firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, firstCurve.dimensions) == null) ||
                            (secondCurve.isValid && secondCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, secondCurve.dimensions) == null) ||
                            (thirdCurve.isValid && thirdCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, thirdCurve.dimensions) == null) ||
                            (fouthCurve.isValid && fouthCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, fouthCurve.dimensions) == null))
                        {
                            connectState = ConnectState.NoFittinginProject;
                            if (trans.GetStatus() == TransactionStatus.Started)
                                trans.RollBack();
                            return ConnectState.NoFittinginProject;
                        }
                    }

                    // Same area-based selection as above, with the third curve as the first
                    // curve's collinear partner and the second and fourth as the other run.
                    if (CRevGeomUtils.isParallel(firstCurve.direction, thirdCurve.direction, 0.1) &&
                        GeomUtils.isTwoElementOnLine(firstCurve, thirdCurve))
                    {
                        if ((Geometry.Greaterthan_Or_Equal(firstCurve.dimensions.Area(), secondCurve.dimensions.Area()) && Geometry.Greaterthan_Or_Equal(firstCurve.dimensions.Area(), fouthCurve.dimensions.Area())) ||
                            (Geometry.Greaterthan_Or_Equal(thirdCurve.dimensions.Area(), secondCurve.dimensions.Area()) && Geometry.Greaterthan_Or_Equal(thirdCurve.dimensions.Area(), fouthCurve.dimensions.Area())))
                        {
                            if (Geometry.Greaterthan_Or_Equal(firstCurve.dimensions.Area(), thirdCurve.dimensions.Area()))
                            {
                                if (secondCurve.dimensions.Area() < fouthCurve.dimensions.Area())
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(firstCurve, thirdCurve, secondCurve, fouthCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                                else
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(firstCurve, thirdCurve, fouthCurve, secondCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (secondCurve.dimensions.Area() < fouthCurve.dimensions.Area())
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(thirdCurve, firstCurve, secondCurve, fouthCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                                else
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(thirdCurve, firstCurve, fouthCurve, secondCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                            }
                        }
                        else if (Geometry.Greaterthan_Or_Equal(secondCurve.dimensions.Area(), fouthCurve.dimensions.Area()))
                        {
                            if (firstCurve.dimensions.Area() < thirdCurve.dimensions.Area())
                            {
                                if (ConnectFourSegmentsWithCrossFitting(secondCurve, fouthCurve, firstCurve, thirdCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                            else
                            {
                                if (ConnectFourSegmentsWithCrossFitting(secondCurve, fouthCurve, thirdCurve, firstCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (firstCurve.dimensions.Area() < thirdCurve.dimensions.Area())
                            {
                                if (ConnectFourSegmentsWithCrossFitting(fouthCurve, secondCurve, firstCurve, thirdCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                            else
                            {
                                if (ConnectFourSegmentsWithCrossFitting(fouthCurve, secondCurve, thirdCurve, firstCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                        }
                        // Same missing-fitting check for the Crosses group after the first/third
                        // pairing failed.
                        if ((firstCurve.isValid && firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, firstCurve.dimensions) == null) ||
                            (secondCurve.isValid && secondCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, secondCurve.dimensions) == null) ||
                            (thirdCurve.isValid && thirdCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, thirdCurve.dimensions) == null) ||
                            (fouthCurve.isValid && fouthCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, fouthCurve.dimensions) == null))
                        {
                            connectState = ConnectState.NoFittinginProject;
                            if (trans.GetStatus() == TransactionStatus.Started)
                                trans.RollBack();
                            return ConnectState.NoFittinginProject;
                        }
                    }

                    // Last pairing: the fourth curve is collinear with the first, and the second
                    // and third form the other run.
                    if (CRevGeomUtils.isParallel(firstCurve.direction, fouthCurve.direction, 0.1) &&
                        GeomUtils.isTwoElementOnLine(firstCurve, fouthCurve))
                    {
                        if ((Geometry.Greaterthan_Or_Equal(firstCurve.dimensions.Area(), secondCurve.dimensions.Area()) && Geometry.Greaterthan_Or_Equal(firstCurve.dimensions.Area(), thirdCurve.dimensions.Area())) ||
                            (Geometry.Greaterthan_Or_Equal(fouthCurve.dimensions.Area(), secondCurve.dimensions.Area()) && Geometry.Greaterthan_Or_Equal(fouthCurve.dimensions.Area(), thirdCurve.dimensions.Area())))
                        {
                            if (Geometry.Greaterthan_Or_Equal(firstCurve.dimensions.Area(), fouthCurve.dimensions.Area()))
                            {
                                if (secondCurve.dimensions.Area() < thirdCurve.dimensions.Area())
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(firstCurve, fouthCurve, secondCurve, thirdCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                                else
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(firstCurve, fouthCurve, thirdCurve, secondCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (secondCurve.dimensions.Area() < thirdCurve.dimensions.Area())
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(fouthCurve, firstCurve, secondCurve, thirdCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                                else
                                {
                                    if (ConnectFourSegmentsWithCrossFitting(fouthCurve, firstCurve, thirdCurve, secondCurve, mcFittings))
                                    {
                                        TransactionStatus ttStatus = trans.Commit();
                                        if (ttStatus == TransactionStatus.Committed)
                                        {
                                            connectState = ConnectState.Successful;
                                            return connectState;
                                        }
                                        else
                                        {
                                            connectState = ConnectState.RevitCommitError;
                                        }
                                    }
                                }
                            }
                        }
                        else if (Geometry.Greaterthan_Or_Equal(secondCurve.dimensions.Area(), thirdCurve.dimensions.Area()))
                        {
                            if (firstCurve.dimensions.Area() < fouthCurve.dimensions.Area())
                            {
                                if (ConnectFourSegmentsWithCrossFitting(secondCurve, thirdCurve, firstCurve, fouthCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                            else
                            {
                                if (ConnectFourSegmentsWithCrossFitting(secondCurve, thirdCurve, fouthCurve, firstCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (firstCurve.dimensions.Area() < fouthCurve.dimensions.Area())
                            {
                                if (ConnectFourSegmentsWithCrossFitting(thirdCurve, secondCurve, firstCurve, fouthCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                            else
                            {
                                if (ConnectFourSegmentsWithCrossFitting(thirdCurve, secondCurve, fouthCurve, firstCurve, mcFittings))
                                {
                                    TransactionStatus ttStatus = trans.Commit();
                                    if (ttStatus == TransactionStatus.Committed)
                                    {
                                        connectState = ConnectState.Successful;
                                        return connectState;
                                    }
                                    else
                                    {
                                        connectState = ConnectState.RevitCommitError;
                                    }
                                }
                            }
                        }
                        // Same missing-fitting check for the Crosses group after the first/fourth
                        // pairing failed.
                        if ((firstCurve.isValid && firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, firstCurve.dimensions) == null) ||
                            (secondCurve.isValid && secondCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, secondCurve.dimensions) == null) ||
                            (thirdCurve.isValid && thirdCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, thirdCurve.dimensions) == null) ||
                            (fouthCurve.isValid && fouthCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, fouthCurve.dimensions) == null))
                        {
                            connectState = ConnectState.NoFittinginProject;
                            if (trans.GetStatus() == TransactionStatus.Started)
                                trans.RollBack();
                            return ConnectState.NoFittinginProject;
                        }
                    }

                    // No pairing succeeded and no fitting was reported missing, so the open
                    // transaction is discarded and UnkownError is returned.
                    if (trans.GetStatus() == TransactionStatus.Started)
                        trans.RollBack();
                }
            }
            catch (Exception)
            {
                // The exception is swallowed after the rollback. The method returns whatever
                // connectState held when the exception was thrown.
                if (trans.GetStatus() == TransactionStatus.Started)
                    trans.RollBack();
            }

            return connectState;
        }

        /// <summary>
        /// Splits four non-coplanar segments into two groups of parallel segments and passes them
        /// to connectTwoParalleGroupSegment together with angleOptions. It tries the pairings
        /// (1,2)+(3,4), (1,3)+(2,4) and (1,4)+(2,3), in that order, and uses the first where both
        /// pairs are parallel within 0.1. This method opens no transaction itself, and any
        /// exception leaves the result as UnkownError.
        /// </summary>
        public ConnectState connectStyleFourNonCoplanar(List<Element> mainSegments, List<double> angleOptions, TalroRiottings mcFittings)
        {
            CRevCurveElement firstCurve, secondCurve, thirdCurve, fouthCurve;
            Element firstEle = mainSegments[0];
            Element secondEle = mainSegments[1];
            Element thirdEle = mainSegments[2];
            Element fouthEle = mainSegments[3];

            ConnectState connectState = ConnectState.UnkownError;
            try
            {
                firstCurve = new CRevCurveElement(firstEle);
                secondCurve = new CRevCurveElement(secondEle);
                thirdCurve = new CRevCurveElement(thirdEle);
                fouthCurve = new CRevCurveElement(fouthEle);

                if (CRevGeomUtils.isParallel(firstCurve.direction, secondCurve.direction, 0.1) &&
                    CRevGeomUtils.isParallel(thirdCurve.direction, fouthCurve.direction, 0.1))
                {
                    List<CRevCurveElement> firstGroup = new List<CRevCurveElement>();
                    firstGroup.Add(firstCurve);
                    firstGroup.Add(secondCurve);
                    List<CRevCurveElement> secondGroup = new List<CRevCurveElement>();
                    secondGroup.Add(thirdCurve);
                    secondGroup.Add(fouthCurve);

                    // The group routine's state is returned unchanged; both arms of the following
                    // if return the same value.
                    connectState = connectTwoParalleGroupSegment(firstGroup, secondGroup, angleOptions, mcFittings);
                    if (connectState != ConnectState.Successful)
                        return connectState;
                    else
                        return ConnectState.Successful;
                }
                else if (CRevGeomUtils.isParallel(firstCurve.direction, thirdCurve.direction, 0.1) &&
                         CRevGeomUtils.isParallel(secondCurve.direction, fouthCurve.direction, 0.1))
                {
                    List<CRevCurveElement> firstGroup = new List<CRevCurveElement>();
                    firstGroup.Add(firstCurve);
                    firstGroup.Add(thirdCurve);
                    List<CRevCurveElement> secondGroup = new List<CRevCurveElement>();
                    secondGroup.Add(secondCurve);
                    secondGroup.Add(fouthCurve);

                    connectState = connectTwoParalleGroupSegment(firstGroup, secondGroup, angleOptions, mcFittings);
                    if (connectState != ConnectState.Successful)
                        return connectState;
                    else
                        return ConnectState.Successful;
                }
                else if (CRevGeomUtils.isParallel(firstCurve.direction, fouthCurve.direction, 0.1) &&
                         CRevGeomUtils.isParallel(secondCurve.direction, thirdCurve.direction, 0.1))
                {
                    List<CRevCurveElement> firstGroup = new List<CRevCurveElement>();
                    firstGroup.Add(firstCurve);
                    firstGroup.Add(fouthCurve);
                    List<CRevCurveElement> secondGroup = new List<CRevCurveElement>();
                    secondGroup.Add(secondCurve);
                    secondGroup.Add(thirdCurve);

                    connectState = connectTwoParalleGroupSegment(firstGroup, secondGroup, angleOptions, mcFittings);
                    // For the last pairing only success returns early; any other state falls
                    // through to the final return with the same value.
                    if (connectState == ConnectState.Successful)
                        return ConnectState.Successful;
                }
            }
            catch (Exception)
            {

            }

            return connectState;
        }

        /// <summary>
        /// Affects later calls only: SetErrorFailureHandling and the two-parallel-concentric
        /// routine read the flag when a transaction starts.
        /// </summary>
        public void SetIgnoreErrorWaring(bool flag)
        {
            m_ignoreErrorWaring = flag;
        }

        /// <summary>
        /// Applies PrivoVio.RevitTransactionInteraction's error failure handling to the given
        /// transaction only while m_ignoreErrorWaring is true; otherwise the transaction keeps its
        /// default handling.
        /// </summary>
        public void SetErrorFailureHandling(Transaction tran)
        {
            if(m_ignoreErrorWaring)
                PrivoVio.RevitTransactionInteraction.SetErrorFailureHandling(tran);
        }

        /// <summary>
        /// Returns a distance in internal units for judging whether two lines overlap, doubled in
        /// scale on the retry pass. Rectangular curves use only the first curve's width: 400 mm
        /// gives 200 mm on the first pass and 800 mm on the retry. Round curves use the larger
        /// outer diameter: with 100 mm and 150 mm the result is 150 mm, and then 300 mm on the
        /// retry.
        /// </summary>
        private double getToleranceForOverlappedTwoLine(CRevCurveElement firstCurve, CRevCurveElement secondCurve)
        {
            double widthAdd;
            if (GeomUtils.isRectangularCurve(firstCurve))
            {
                if (!m_isTryingSecondTime)
                    widthAdd = RevitUtil.ConvertToInternalUnitsByMillimeters(firstCurve.width_mm * 0.5);
                else
                    widthAdd = RevitUtil.ConvertToInternalUnitsByMillimeters(firstCurve.width_mm * 2);
            }
            else
            {
                double diameter;
                if (firstCurve.outerDiameter_mm > secondCurve.outerDiameter_mm)
                    diameter = firstCurve.outerDiameter_mm;
                else
                    diameter = secondCurve.outerDiameter_mm;

                if (!m_isTryingSecondTime)
                    widthAdd = RevitUtil.ConvertToInternalUnitsByMillimeters(diameter);
                else
                    widthAdd = RevitUtil.ConvertToInternalUnitsByMillimeters(diameter * 2);
            }

            return widthAdd;
        }

        /// <summary>
        /// Each getter reads a resource key from NorroVan.NorroVanRes to get a family file name,
        /// then loads or finds its symbol through LoadAndGetSymbolByRfaFileName. The returned
        /// symbol may still be inactive, so callers activate it before placing it.
        /// </summary>
        private FamilySymbol getDuctYTeeFitting()
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("DuctYTeeFittingName");
            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        private FamilySymbol getRoundDuctYTeeFitting()
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("RoundDuctYTeeFittingName");
            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        private FamilySymbol getDuctTeeFitting()
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("DuctTeeFittingName");
            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        private FamilySymbol getRoundDuctTeeFitting()
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("RoundDuctTeeFittingName");
            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        private FamilySymbol getRectDuctZigzagFitting()
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("RectDuctZigzagFittingName");
            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        private FamilySymbol getRoundDuctZigzagFitting()
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("RoundDuctZigzagFittingName");
            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        /// <summary>
        /// isLadder picks the ladder resource key over the channel key. The same two-key pattern is
        /// repeated for the cable tray cross, reducer, bend and zigzag getters below.
        /// </summary>
        private FamilySymbol getCableTeeFitting(Boolean isLadder)
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayChannelTeeFittngName");
            if (isLadder)
                fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayLadderTeeFittngName");

            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        private FamilySymbol getDuctCrossFitting()
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("DuctCrossFittingName");
            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        private FamilySymbol getRoundDuctCrossFitting()
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("RoundDuctCrossFittingName");
            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        private FamilySymbol getCableCrossFitting(Boolean isLadder)
        {
            string fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayChannelCrossFittngName");
            if (isLadder)
                fitting_rfaName = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayLadderCrossFittngName");

            return LoadAndGetSymbolByRfaFileName(fitting_rfaName);
        }

        /// <summary>
        /// Reducer getters: the rectangular, round and rect-to-round variants are used by
        /// ConnectTwoSegmentsWithTransition and ConnectWithRoundDuctReducerFitting.
        /// </summary>
        private FamilySymbol getDuctRectEccentricReducerFitting()
        {
            string ductRectEccentricReducerFitting = NorroVan.NorroVanRes.ResourceManager.GetString("DuctRectEccentricReducerName");
            return LoadAndGetSymbolByRfaFileName(ductRectEccentricReducerFitting);
        }

        private FamilySymbol getDuctRoundEccentricReducerFitting()
        {
            string ductRoundEccentricReducerFitting = NorroVan.NorroVanRes.ResourceManager.GetString("DuctRoundEccentricReducerName");
            return LoadAndGetSymbolByRfaFileName(ductRoundEccentricReducerFitting);
        }

        private FamilySymbol getDuctRectAndRoundReducerFitting()
        {
            string ductRectAndRoundReducerFitting = NorroVan.NorroVanRes.ResourceManager.GetString("DuctRectAndRoundReducerName");
            return LoadAndGetSymbolByRfaFileName(ductRectAndRoundReducerFitting);
        }

        private FamilySymbol getCableTrayEccentricReducerFitting(Boolean isLadder)
        {
            string cableTrayEccentricReducerFitting = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayChannelEccentricReducerFittngName");
            if (isLadder)
                cableTrayEccentricReducerFitting = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayLadderEccentricReducerFittngName");

            return LoadAndGetSymbolByRfaFileName(cableTrayEccentricReducerFitting);
        }

        private FamilySymbol getDuctRectReducingBendFitting()
        {
            string ductRectReducingBend = NorroVan.NorroVanRes.ResourceManager.GetString("DuctRectReducingBendName");
            return LoadAndGetSymbolByRfaFileName(ductRectReducingBend);
        }

        private FamilySymbol getDuctRoundReducingBendFitting()
        {
            string ductRoundReddingBend = NorroVan.NorroVanRes.ResourceManager.GetString("DuctRoundReducingBendName");
            return LoadAndGetSymbolByRfaFileName(ductRoundReddingBend);
        }

        /// <summary>
        /// Cable tray reducing-bend getters come in inner, outer and horizontal variants, each with
        /// a channel key and a ladder key.
        /// </summary>
        private FamilySymbol getCableTrayInnerReducingBendFitting(Boolean isLadder)
        {
            string cableTrayInnerReddingBend = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayChannelInnerReducingBendName");
            if (isLadder)
                cableTrayInnerReddingBend = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayLadderInnerReducingBendName");

            return LoadAndGetSymbolByRfaFileName(cableTrayInnerReddingBend);
        }

        private FamilySymbol getCableTrayOuterReducingBendFitting(Boolean isLadder)
        {
            string cableTrayOuterReddingBend = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayChannelOuterReducingBendName");
            if (isLadder)
                cableTrayOuterReddingBend = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayLadderOuterReducingBendName");

            return LoadAndGetSymbolByRfaFileName(cableTrayOuterReddingBend);
        }
        private FamilySymbol getCableTrayHoriReducingBendFitting(Boolean isLadder)
        {
            string cableTrayHoriReddingBend = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayChannelHoriReducingBendName");
            if (isLadder)
                cableTrayHoriReddingBend = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayLadderHoriReducingBendName");

            return LoadAndGetSymbolByRfaFileName(cableTrayHoriReddingBend);
        }

        private FamilySymbol getCableTrayHoriZigzagFitting(Boolean isLadder)
        {
            string cableTrayHoriZigzag = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayChannelHoriZigzagName");
            if (isLadder)
                cableTrayHoriZigzag = NorroVan.NorroVanRes.ResourceManager.GetString("CableTrayLadderHoriZigzagName");

            return LoadAndGetSymbolByRfaFileName(cableTrayHoriZigzag);
        }

        /// <summary>
        /// Air terminal connections use their own tap family key instead of the plain rectangular
        /// tap key.
        /// </summary>
        private FamilySymbol getDuctRectTapFitting(Boolean isAirTerminal)
        {
            string ductRectTap;
            if (!isAirTerminal)
                ductRectTap = NorroVan.NorroVanRes.ResourceManager.GetString("DuctRectTapName");
            else
                ductRectTap = NorroVan.NorroVanRes.ResourceManager.GetString("DuctAirTerminalRectTapName");

            return LoadAndGetSymbolByRfaFileName(ductRectTap);
        }

        /// <summary>
        /// Pipe tee and cross getters for the mechanical threaded and mechanical coupling families.
        /// </summary>
        private FamilySymbol getTeeMechanicalThreadedFitting()
        {
            string TeeMechanicalThreaded = NorroVan.NorroVanRes.ResourceManager.GetString("PipeTeeMechanicalThreadName");

            return LoadAndGetSymbolByRfaFileName(TeeMechanicalThreaded);
        }

        private FamilySymbol getCrossMechanicalThreadedFitting()
        {
            string CrossMechanicalThreaded = NorroVan.NorroVanRes.ResourceManager.GetString("PipeCrossMechanicalThreadName");

            return LoadAndGetSymbolByRfaFileName(CrossMechanicalThreaded);
        }

        private FamilySymbol getTeeMechanicalCouplingFitting()
        {
            string TeeMechanicalCoupling = NorroVan.NorroVanRes.ResourceManager.GetString("PipeTeeMechanicalCouplingName");

            return LoadAndGetSymbolByRfaFileName(TeeMechanicalCoupling);
        }

        private FamilySymbol getCrossMechanicalCouplingFitting()
        {
            string CrossMechanicalCoupling = NorroVan.NorroVanRes.ResourceManager.GetString("PipeCrossMechanicalCouplingName");

            return LoadAndGetSymbolByRfaFileName(CrossMechanicalCoupling);
        }
        /// <summary>
        /// Sanitary tee, wye and cross getters, plus their clamp variants, each tied to a single
        /// resource key.
        /// </summary>
        private FamilySymbol getSanitaryTeeFitting()
        {
            string SanitaryTeeFitting = NorroVan.NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamTee");

            return LoadAndGetSymbolByRfaFileName(SanitaryTeeFitting);
        }
        private FamilySymbol getSanitaryWyeFitting()
        {
            string SanitaryWyeFitting = NorroVan.NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamWye");

            return LoadAndGetSymbolByRfaFileName(SanitaryWyeFitting);
        }
        private FamilySymbol getSanitaryCrossFitting()
        {
            string SanitaryCrossFitting = NorroVan.NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamCross");

            return LoadAndGetSymbolByRfaFileName(SanitaryCrossFitting);
        }
        private FamilySymbol getSanitaryClampTeeFitting()
        {
            string SanitaryClampTeeFitting = NorroVan.NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamClampTee");

            return LoadAndGetSymbolByRfaFileName(SanitaryClampTeeFitting);
        }
        private FamilySymbol getSanitaryClampWyeFitting()
        {
            string SanitaryClampWyeFitting = NorroVan.NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamClampWye");

            return LoadAndGetSymbolByRfaFileName(SanitaryClampWyeFitting);
        }

        private FamilySymbol getSanitaryClampCrossFitting()
        {
            string SanitaryClampCrossFitting = NorroVan.NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamClampCross");

            return LoadAndGetSymbolByRfaFileName(SanitaryClampCrossFitting);
        }

        /// <summary>
        /// Fits an already placed sanitary tee to one branch connector and two main connectors. The
        /// tee is rotated onto the curves and returned to its original spot. Its connectors are
        /// sized to match the curves, and each curve end is moved onto the tee and joined, with a
        /// transition where sizes differ. Returns false on a null or false-converting tee, when no
        /// branch connector exists, when rotation fails, or on a Revit InvalidOperationException;
        /// other exception types propagate.
        /// </summary>
        private Boolean ConnectWithSanitaryTeeFitting(CRevProductElement teeElem, CRevConnector branchCurveConn, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2)
        {
            if ((bool)teeElem)
            {
                try
                {
                    // Main curve 1 is the source of the parameters copied to the tee at the end.
                    // The using block disposes the wrapper on every exit path.
                    using (CRevCurveElement refCurve = new CRevCurveElement(mainCurveConn1.owner))
                    {
                        // The location is saved because rotating can move the instance; moveTo
                        // restores it afterwards.
                        XYZ tPos = teeElem.locationPoint;
                        CRevConnector teeBranch = teeElem.branchConnectors().connectorAt(0);
                        if (teeBranch == null) return false;
                        CRevConnector teeMain = teeElem.mainConnectors().connectorAt(0);
                        // Picks the main connector for which main × branch points roughly along
                        // +Z. Example: branch +Y with main +X gives +Z, which is kept. Main −X
                        // would give −Z, so connector 1 is used instead.
                        XYZ normal = teeMain.direction.CrossProduct(teeBranch.direction).Normalize();
                        if (!normal.IsAlmostEqualTo(XYZ.BasisZ, 0.1))
                            teeMain = teeElem.mainConnectors().connectorAt(1);
                        CRevConnector teeRefMain = mainCurveConn1;

                        // Aligns the chosen tee main connector with main curve 1 and the tee
                        // branch connector with the branch curve.
                        bool rotateRet = teeElem.rotate(teeMain, teeRefMain, teeBranch, branchCurveConn);
                        if (!rotateRet)
                            return false;

                        teeElem.moveTo(tPos);
                        teeElem.OwnerDocument.Regenerate();

                        // Thread culture is set to en-US while connector sizes are written and is
                        // restored after the connections. Sizes are therefore assigned under en-US
                        // formatting whatever the user's culture.
                        var thead = System.Threading.Thread.CurrentThread;
                        var oldCulture = thead.CurrentCulture;
                        if (thead.CurrentCulture.Name != "en-US")
                        {
                            thead.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                        }

                        teeBranch.size = branchCurveConn.size;
                        CRevConnector sideConn = null;
                        CRevConnector endConn = null;

                        // A tee main connector facing opposite to a curve connector is the one
                        // that mates with it. It takes that curve's size and becomes the side or
                        // end connector used below.
                        foreach (CRevConnector conn in teeElem.mainConnectors())
                        {
                            if (conn.isOppositeDirection(mainCurveConn1.direction))
                            {
                                conn.size = mainCurveConn1.size;
                                sideConn = conn;
                            }
                            if (conn.isOppositeDirection(mainCurveConn2.direction))
                            {
                                conn.size = mainCurveConn2.size;
                                endConn = conn;
                            }
                        }

                        // Regenerates so connector origins reflect the new sizes before the curve
                        // ends are moved onto them.
                        teeElem.OwnerDocument.Regenerate();
                        // The branch curve end is moved onto the tee branch origin. A transition
                        // is inserted when isReducerNeededWith reports a size mismatch; otherwise
                        // the connectors are joined directly.
                        branchCurveConn.connector.Origin = teeBranch.connector.Origin;
                        if (branchCurveConn.isReducerNeededWith(teeBranch))
                            CRevCurveElement.connectWithTransition(branchCurveConn, teeBranch);
                        else
                            teeBranch.connector.ConnectTo(branchCurveConn.connector);
                        // Main ends are joined only if a matching tee connector was found. A
                        // missing match is skipped rather than treated as a failure.
                        if ((bool)sideConn)
                        {
                            mainCurveConn1.connector.Origin = sideConn.connector.Origin;
                            if (mainCurveConn1.isReducerNeededWith(sideConn))
                                CRevCurveElement.connectWithTransition(mainCurveConn1, sideConn);
                            else
                                sideConn.connector.ConnectTo(mainCurveConn1.connector);
                        }
                        if ((bool)endConn)
                        {
                            mainCurveConn2.connector.Origin = endConn.connector.Origin;
                            if (mainCurveConn2.isReducerNeededWith(endConn))
                                CRevCurveElement.connectWithTransition(mainCurveConn2, endConn);
                            else
                                endConn.connector.ConnectTo(mainCurveConn2.connector);
                        }

                        thead.CurrentCulture = oldCulture;
                        // Copies parameters from main curve 1 onto the tee, then lets the tee
                        // refresh its own parameters.
                        teeElem.inheritParameters(refCurve);
                        teeElem.updateParameters();
                        return true;
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Fits a placed sanitary cross between two main and two branch curve connectors. It finds
        /// the cross's connectors by their local directions, rotates the cross onto main curve 1
        /// and branch curve 1, then sizes and joins all four ends. Returns false when either
        /// branch-side connector cannot be found, when rotation fails, or on a Revit
        /// InvalidOperationException.
        /// </summary>
        private Boolean ConnectWithSanitaryCrossFitting(CRevProductElement crossElem, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2,
                                                            CRevConnector branchCurveConn1, CRevConnector branchCurveConn2)
        {
            if ((bool)crossElem)
            {
                try
                {
                    using (CRevCurveElement refCurve = new CRevCurveElement(mainCurveConn1.owner))
                    {
                        XYZ cPos = crossElem.locationPoint;

                        CRevConnector crossMainConnEnd = null;
                        CRevConnector crossMainConnStart = null;
                        // In the family's own orientation, the main connector facing +X is treated
                        // as the start and the one facing −X as the end.
                        foreach (CRevConnector conn in crossElem.mainConnectors())
                        {
                            if (conn.direction.IsAlmostEqualTo(XYZ.BasisX))
                            {
                                crossMainConnStart = conn;
                            }
                            else if (conn.direction.IsAlmostEqualTo(XYZ.BasisX.Negate()))
                            {
                                crossMainConnEnd = conn;
                            }
                        }

                        // Plane normal of main curve 1 and branch curve 1. Among the cross
                        // connectors not parallel to the main end, the one whose cross product
                        // with the main end direction matches this normal becomes
                        // refMainTeeEndConn, and any other becomes refMainTeeStartConn.
                        XYZ normal = mainCurveConn1.direction.CrossProduct(branchCurveConn1.direction).Normalize();
                        CRevConnector refMainTeeEndConn = null;
                        CRevConnector refMainTeeStartConn = null;
                        foreach (CRevConnector conn in crossElem.endConnectors)
                        {
                            if (CRevGeomUtils.isParallel(conn.direction, crossMainConnEnd.direction, 0.1))
                                continue;
                            XYZ crossNormal = crossMainConnEnd.direction.CrossProduct(conn.direction);
                            if (crossNormal.Normalize().IsAlmostEqualTo(normal, 0.000001))
                            {
                                refMainTeeEndConn = conn;
                            }
                            else
                            {
                                refMainTeeStartConn = conn;
                            }
                        }

                        if (refMainTeeEndConn == null)
                            return false;

                        if (refMainTeeStartConn == null)
                            return false;

                        // Aligns the main end connector with main curve 1 and the matching side
                        // connector with branch curve 1, then returns the cross to its saved
                        // location.
                        bool rotateRet = crossElem.rotate(crossMainConnEnd, mainCurveConn1, refMainTeeEndConn, branchCurveConn1);
                        if (!rotateRet)
                            return false;

                        crossElem.moveTo(cPos);
                        crossElem.OwnerDocument.Regenerate();
                        var thead = System.Threading.Thread.CurrentThread;
                        var oldCulture = thead.CurrentCulture;
                        if (thead.CurrentCulture.Name != "en-US")
                        {
                            thead.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                        }

                        // If after rotation the cross's main axis lies along main curve 1
                        // (tolerance 0.5), sizes are assigned across all connectors by opposite
                        // direction. Otherwise the cross's main connectors serve the branch curves
                        // and its branch connectors serve the main curves.
                        if (CRevGeomUtils.isParallel(crossMainConnEnd.direction, mainCurveConn1.direction, 0.5))
                        {
                            foreach (CRevConnector conn in crossElem.connectors)
                            {
                                if (conn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    conn.size = mainCurveConn1.size;
                                    crossMainConnEnd = conn;
                                }

                                if (conn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    conn.size = mainCurveConn2.size;
                                    crossMainConnStart = conn;
                                }
                            }

                            foreach (CRevConnector conn in crossElem.connectors)
                            {
                                if (conn.isOppositeDirection(branchCurveConn1.direction))
                                {
                                    conn.size = branchCurveConn1.size;
                                    refMainTeeEndConn = conn;
                                }

                                if (conn.isOppositeDirection(branchCurveConn2.direction))
                                {
                                    conn.size = branchCurveConn2.size;
                                    refMainTeeStartConn = conn;
                                }
                            }
                        }
                        else
                        {
                            foreach (CRevConnector conn in crossElem.mainConnectors())
                            {
                                if (conn.isOppositeDirection(branchCurveConn1.direction))
                                {
                                    conn.size = branchCurveConn1.size;
                                    refMainTeeEndConn = conn;
                                }

                                if (conn.isOppositeDirection(branchCurveConn2.direction))
                                {
                                    conn.size = branchCurveConn2.size;
                                    refMainTeeStartConn = conn;
                                }
                            }

                            foreach (CRevConnector conn in crossElem.branchConnectors())
                            {
                                if (conn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    conn.size = mainCurveConn1.size;
                                    crossMainConnEnd = conn;
                                }

                                if (conn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    conn.size = mainCurveConn2.size;
                                    crossMainConnStart = conn;
                                }
                            }
                        }

                        crossElem.OwnerDocument.Regenerate();
                        // A non-vertical branch keeps its own Z and takes the fitting connector's
                        // X and Y; a vertical branch keeps its own X and Y and takes the fitting's
                        // Z. Example: a horizontal branch end at (1,2,5) with the fitting at
                        // (3,2,5.02) moves to (3,2,5).
                        Autodesk.Revit.DB.XYZ tmpXYZ = null;
                        if (!branchCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ) &&
                            !branchCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                        {
                            tmpXYZ = new Autodesk.Revit.DB.XYZ(refMainTeeEndConn.connector.Origin.X,
                                                           refMainTeeEndConn.connector.Origin.Y,
                                                           branchCurveConn1.connector.Origin.Z);
                        }
                        else
                        {
                            tmpXYZ = new Autodesk.Revit.DB.XYZ(branchCurveConn1.connector.Origin.X,
                                                           branchCurveConn1.connector.Origin.Y,
                                                           refMainTeeEndConn.connector.Origin.Z);
                        }
                        branchCurveConn1.connector.Origin = tmpXYZ;
                        if (branchCurveConn1.isReducerNeededWith(refMainTeeEndConn))
                            CRevCurveElement.connectWithTransition(branchCurveConn1, refMainTeeEndConn);
                        else
                            refMainTeeEndConn.connector.ConnectTo(branchCurveConn1.connector);

                        if (!branchCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ) &&
                            !branchCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                        {
                            tmpXYZ = new Autodesk.Revit.DB.XYZ(refMainTeeStartConn.connector.Origin.X,
                                                           refMainTeeStartConn.connector.Origin.Y,
                                                            branchCurveConn2.connector.Origin.Z);
                        }
                        else
                        {
                            tmpXYZ = new Autodesk.Revit.DB.XYZ(branchCurveConn2.connector.Origin.X,
                                                           branchCurveConn2.connector.Origin.Y,
                                                            refMainTeeStartConn.connector.Origin.Z);
                        }

                        branchCurveConn2.connector.Origin = tmpXYZ;
                        if (branchCurveConn2.isReducerNeededWith(refMainTeeStartConn))
                            CRevCurveElement.connectWithTransition(branchCurveConn2, refMainTeeStartConn);
                        else
                            refMainTeeStartConn.connector.ConnectTo(branchCurveConn2.connector);

                        // The main curve ends follow the same vertical/non-vertical origin rule,
                        // and each is joined only if a matching cross connector was found.
                        if ((bool)crossMainConnEnd)
                        {
                            if (!mainCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ) && !mainCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                            {
                                tmpXYZ = new Autodesk.Revit.DB.XYZ(crossMainConnEnd.connector.Origin.X, crossMainConnEnd.connector.Origin.Y, mainCurveConn1.connector.Origin.Z);
                            }
                            else
                            {
                                tmpXYZ = new Autodesk.Revit.DB.XYZ(mainCurveConn1.connector.Origin.X, mainCurveConn1.connector.Origin.Y, crossMainConnEnd.connector.Origin.Z);
                            }
                            mainCurveConn1.connector.Origin = tmpXYZ;
                            if (mainCurveConn1.isReducerNeededWith(crossMainConnEnd))
                                CRevCurveElement.connectWithTransition(mainCurveConn1, crossMainConnEnd);
                            else
                                crossMainConnEnd.connector.ConnectTo(mainCurveConn1.connector);
                        }
                        if ((bool)crossMainConnStart)
                        {
                            if (!mainCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ) && !mainCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                            {
                                tmpXYZ = new Autodesk.Revit.DB.XYZ(crossMainConnStart.connector.Origin.X, crossMainConnStart.connector.Origin.Y, mainCurveConn2.connector.Origin.Z);
                            }
                            else
                            {
                                tmpXYZ = new Autodesk.Revit.DB.XYZ(mainCurveConn2.connector.Origin.X, mainCurveConn2.connector.Origin.Y, crossMainConnStart.connector.Origin.Z);
                            }
                            mainCurveConn2.connector.Origin = tmpXYZ;

                            if (mainCurveConn2.isReducerNeededWith(crossMainConnStart))
                                CRevCurveElement.connectWithTransition(mainCurveConn2, crossMainConnStart);
                            else
                                crossMainConnStart.connector.ConnectTo(mainCurveConn2.connector);
                        }

                        thead.CurrentCulture = oldCulture;
                        crossElem.inheritParameters(refCurve);
                        crossElem.updateParameters();
                        return true;
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Places an eccentric round-duct reducer between two collinear connectors, larger area
        /// first. The reducer goes at the XY midpoint and the larger end's Z, with a height-offset
        /// parameter equal to the Z drop between the ends. It is rotated onto the two connectors
        /// and the ends are joined directly without a transition. Returns false when rotation fails
        /// or Revit throws InvalidOperationException.
        /// </summary>
        private Boolean ConnectWithRoundDuctReducerFitting(CRevConnector mainCurveConn1, CRevConnector mainCurveConn2)
        {
            FamilySymbol reducerSymbol = getDuctRoundEccentricReducerFitting();
            // A family symbol must be active before NewFamilyInstance can place it.
            if (!reducerSymbol.IsActive)
                reducerSymbol.Activate();

            CRevConnector largeConn = mainCurveConn1;
            CRevConnector smallConn = mainCurveConn2;
            // When the first connector's area is less than the second's, the roles swap, so
            // largeConn always holds the larger (or equal) one.
            if (Geometry.LessThan(mainCurveConn1.size.Area(), mainCurveConn2.size.Area()))
            {
                largeConn = mainCurveConn2;
                smallConn = mainCurveConn1;
            }

            // Example: large end at (0,0,10) and small end at (4,2,10.5) gives (2,1,10), with a
            // height offset of 10.5 − 10 = 0.5.
            XYZ reducerPos = new XYZ((smallConn.connector.Origin.X + largeConn.connector.Origin.X) * 0.5,
                                     (smallConn.connector.Origin.Y + largeConn.connector.Origin.Y) * 0.5,
                                     largeConn.connector.Origin.Z);
            CRevDetailedElement refElement = new CRevDetailedElement(largeConn.owner);
            Level level = refElement.level;
            // When the reference curve has a level, its ProjectElevation is subtracted from Z
            // before placing on that level. For example, Z = 10 on a level at 3 places the reducer
            // at 7.
            if (level != null)
                reducerPos = reducerPos + new XYZ(0, 0, -level.ProjectElevation);

            FamilyInstance reducerInstance = refElement.OwnerDocument.Create.NewFamilyInstance(reducerPos, reducerSymbol, level, StructuralType.NonStructural);
            CalleRia.RevitInteractionEx.SetInstanceParameterValue(reducerInstance, NorroVan.NorroVanRes.ResourceManager.GetString("RoundDuctReducerHeightOffset"),
                                                                              smallConn.connector.Origin.Z - largeConn.connector.Origin.Z);

            try
            {
                CRevProductElement reducerElem = new CRevProductElement(reducerInstance);
                CRevConnector reducerConn1 = reducerElem.mainConnectors().connectorAt(0);
                CRevConnector reducerConn2 = reducerElem.mainConnectors().connectorAt(1);
                // If connector 0 faces local +X the two are swapped, so reducerConn1 is always the
                // connector not facing +X; it is rotated onto the large end.
                if (reducerConn1.direction.IsAlmostEqualTo(XYZ.BasisX, 0.1))
                {
                    reducerConn1 = reducerElem.mainConnectors().connectorAt(1);
                    reducerConn2 = reducerElem.mainConnectors().connectorAt(0);
                }

                bool rotateRet = reducerElem.rotate(reducerConn1, largeConn, reducerConn2, smallConn);
                if (!rotateRet)
                    return false;

                // moveToXy restores only the planned X and Y after the rotation, so Z stays
                // wherever the rotation left it.
                reducerElem.moveToXy(reducerPos);
                reducerElem.OwnerDocument.Regenerate();

                var thead = System.Threading.Thread.CurrentThread;
                var oldCulture = thead.CurrentCulture;
                if (thead.CurrentCulture.Name != "en-US")
                {
                    thead.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                }

                CRevConnector largeSideConn = null;
                CRevConnector smallSideConn = null;
                // Each reducer connector takes the size of whichever curve connector it faces
                // opposite to. In both arms reducerConn1 becomes largeSideConn and reducerConn2
                // becomes smallSideConn.
                if (reducerConn1.isOppositeDirection(largeConn.direction))
                {
                    reducerConn1.size = largeConn.size;
                    largeSideConn = reducerConn1;
                }
                else if (reducerConn1.isOppositeDirection(smallConn.direction))
                {
                    reducerConn1.size = smallConn.size;
                    largeSideConn = reducerConn1;
                }

                if (reducerConn2.isOppositeDirection(largeConn.direction))
                {
                    reducerConn2.size = largeConn.size;
                    smallSideConn = reducerConn2;
                }
                else if (reducerConn2.isOppositeDirection(smallConn.direction))
                {
                    reducerConn2.size = smallConn.size;
                    smallSideConn = reducerConn2;
                }

                reducerElem.OwnerDocument.Regenerate();
                // Each curve end is moved onto its reducer connector and joined directly. No
                // isReducerNeededWith check is made here, unlike the tee and cross helpers.
                if ((bool)largeSideConn)
                {
                    largeConn.connector.Origin = largeSideConn.connector.Origin;
                    largeSideConn.connector.ConnectTo(largeConn.connector);
                }
                if ((bool)smallSideConn)
                {
                    smallConn.connector.Origin = smallSideConn.connector.Origin;
                    smallSideConn.connector.ConnectTo(smallConn.connector);
                }

                thead.CurrentCulture = oldCulture;
                reducerElem.inheritParameters(refElement);
                reducerElem.updateParameters();
                return true;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Fits a placed tee to a branch connector and two main connectors. It matches width and
        /// height orientation per connector through isSwapped. Cap tee/cross part types may use
        /// main curve 2 as the rotation reference. The remaining steps mirror
        /// ConnectWithSanitaryTeeFitting: restore the location, size the connectors under en-US,
        /// then join with transitions where needed.
        /// </summary>
        private Boolean ConnectWithTeeFitting(CRevProductElement teeElem, CRevConnector branchCurveConn, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2)
        {
            if ((bool)teeElem)
            {
                try
                {
                    using (CRevCurveElement refCurve = new CRevCurveElement(mainCurveConn1.owner))
                    {
                        XYZ tPos = teeElem.locationPoint;
                        CRevConnector teeBranch = teeElem.branchConnectors().connectorAt(0);
                        if (teeBranch == null) return false;

                        CRevConnector teeMain = teeElem.mainConnectors().connectorAt(0);
                        // Keeps main connector 0 only if it lies along branch × Z. Example: branch
                        // +Y gives Y × Z = +X, so a connector facing +X is kept; otherwise
                        // connector 1 is used.
                        XYZ normal = teeBranch.direction.CrossProduct(XYZ.BasisZ);
                        if (!normal.IsAlmostEqualTo(teeMain.direction, 0.1))
                            teeMain = teeElem.mainConnectors().connectorAt(1);

                        CRevConnector teeRefMain = mainCurveConn1;
                        // For the cap tee-branch and cap cross-branch part types, the reference
                        // becomes main curve 2 when main curve 1 does not lie along branchCurve ×
                        // Z.
                        if (teeElem.partType == (int)Part.ModifyFamTypeItegerValue.CapTeeBranch || teeElem.partType == (int)Part.ModifyFamTypeItegerValue.CapCrossBranch)
                        {
                            normal = branchCurveConn.direction.CrossProduct(XYZ.BasisZ);
                            if (!normal.IsAlmostEqualTo(mainCurveConn1.direction, 0.1))
                                teeRefMain = mainCurveConn2;
                        }

                        bool rotateRet = teeElem.rotate(teeMain, teeRefMain, teeBranch, branchCurveConn);
                        if (!rotateRet)
                            return false;

                        teeElem.moveTo(tPos);
                        teeElem.OwnerDocument.Regenerate();

                        var thead = System.Threading.Thread.CurrentThread;
                        var oldCulture = thead.CurrentCulture;
                        if (thead.CurrentCulture.Name != "en-US")
                        {
                            thead.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                        }

                        CRevConnector sideConn = null;
                        CRevConnector endConn = null;

                        // When isSwapped reports that the tee connector's width and height axes
                        // are transposed relative to the curve, the curve size is copied and
                        // swapped before being assigned. Example: 400×200 is written as 200×400.
                        if (teeBranch.isSwapped(branchCurveConn))
                        {
                            DimensionData d = branchCurveConn.size;
                            d.Swap();
                            teeBranch.size = d;
                        }
                        else
                            teeBranch.size = branchCurveConn.size;

                        // Same swap handling for each main connector, matched by opposite
                        // direction to main curve 1 or main curve 2.
                        foreach (CRevConnector conn in teeElem.mainConnectors())
                        {
                            if (conn.isOppositeDirection(mainCurveConn1.direction))
                            {
                                if (conn.isSwapped(mainCurveConn1))
                                {
                                    DimensionData d = mainCurveConn1.size;
                                    d.Swap();
                                    conn.size = d;
                                }
                                else
                                    conn.size = mainCurveConn1.size;

                                sideConn = conn;
                            }
                            if (conn.isOppositeDirection(mainCurveConn2.direction))
                            {
                                if (conn.isSwapped(mainCurveConn2))
                                {
                                    DimensionData d = mainCurveConn2.size;
                                    d.Swap();
                                    conn.size = d;
                                }
                                else
                                    conn.size = mainCurveConn2.size;

                                endConn = conn;
                            }
                        }

                        teeElem.OwnerDocument.Regenerate();
                        // Regeneration has already applied the new sizes, so the curve ends now
                        // move onto the final connector origins before joining.
                        branchCurveConn.connector.Origin = teeBranch.connector.Origin;
                        if (branchCurveConn.isReducerNeededWith(teeBranch))
                            CRevCurveElement.connectWithTransition(branchCurveConn, teeBranch);
                        else
                            teeBranch.connector.ConnectTo(branchCurveConn.connector);
                        if ((bool)sideConn)
                        {
                            mainCurveConn1.connector.Origin = sideConn.connector.Origin;
                            if (mainCurveConn1.isReducerNeededWith(sideConn))
                                CRevCurveElement.connectWithTransition(mainCurveConn1, sideConn);
                            else
                                sideConn.connector.ConnectTo(mainCurveConn1.connector);
                        }
                        if ((bool)endConn)
                        {
                            mainCurveConn2.connector.Origin = endConn.connector.Origin;
                            if (mainCurveConn2.isReducerNeededWith(endConn))
                                CRevCurveElement.connectWithTransition(mainCurveConn2, endConn);
                            else
                                endConn.connector.ConnectTo(mainCurveConn2.connector);
                        }

                        thead.CurrentCulture = oldCulture;
                        teeElem.inheritParameters(refCurve);
                        teeElem.updateParameters();
                        return true;
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Fits a placed cross between two main and two branch curve connectors. The cross's branch
        /// connectors are identified by local ∓Y and its main connectors by local ±X. The cross is
        /// rotated so its main end meets main curve 1 and its −Y branch meets whichever branch
        /// curve lies along Z × main1. Then all four ends are sized and joined using the same
        /// origin rule as the sanitary cross. Returns false if either branch connector is missing,
        /// rotation fails, or Revit throws InvalidOperationException.
        /// </summary>
        private Boolean ConnectWithCrossFitting(CRevProductElement crossElem, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2,
                                                    CRevConnector branchCurveConn1, CRevConnector branchCurveConn2)
        {
            if ((bool)crossElem)
            {
                try
                {
                    using (CRevCurveElement refCurve = new CRevCurveElement(mainCurveConn1.owner))
                    {
                        XYZ cPos = crossElem.locationPoint;

                        CRevConnector teeEnd = crossElem.branchConnectors().connectorAt(0);
                        CRevConnector teeEnd2 = crossElem.branchConnectors().connectorAt(1);
                        if (teeEnd == null)
                            return false;
                        if (teeEnd2 == null)
                            return false;

                        // Overrides the index-based defaults by local direction: the −Y branch
                        // becomes teeEnd and the +Y branch teeEnd2. A connector facing neither
                        // keeps its default.
                        foreach (CRevConnector conn in crossElem.branchConnectors())
                        {
                            if (conn.direction.IsAlmostEqualTo(XYZ.BasisY.Negate()))
                            {
                                teeEnd = conn;
                            }
                            else if (conn.direction.IsAlmostEqualTo(XYZ.BasisY))
                            {
                                teeEnd2 = conn;
                            }
                        }

                        CRevConnector crossMainConnEnd = null;
                        CRevConnector crossMainConnStart = null;
                        foreach (CRevConnector conn in crossElem.mainConnectors())
                        {
                            if (conn.direction.IsAlmostEqualTo(XYZ.BasisX))
                            {
                                crossMainConnStart = conn;
                            }
                            else if (conn.direction.IsAlmostEqualTo(XYZ.BasisX.Negate()))
                            {
                                crossMainConnEnd = conn;
                            }
                        }

                        CRevConnector teeRef = null;
                        // Z × main1 gives the direction 90° to the left of main curve 1 in plan.
                        // Example: main1 +X gives +Y, so branch 1 is chosen if it points +Y;
                        // otherwise branch 2 is the reference.
                        if (XYZ.BasisZ.CrossProduct(mainCurveConn1.direction).IsAlmostEqualTo(branchCurveConn1.direction))
                        {
                            teeRef = branchCurveConn1;
                        }
                        else
                        {
                            teeRef = branchCurveConn2;
                        }

                        bool rotateRet = crossElem.rotate(crossMainConnEnd, mainCurveConn1, teeEnd, teeRef);
                        if (!rotateRet)
                            return false;

                        crossElem.moveTo(cPos);
                        crossElem.OwnerDocument.Regenerate();
                        var thead = System.Threading.Thread.CurrentThread;
                        var oldCulture = thead.CurrentCulture;
                        if (thead.CurrentCulture.Name != "en-US")
                        {
                            thead.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                        }

                        // As in the sanitary cross: if the main axis now lies along main curve 1
                        // (tolerance 0.5), sizes are matched across all connectors by opposite
                        // direction. Otherwise main and branch roles are crossed over.
                        if (CRevGeomUtils.isParallel(crossMainConnEnd.direction, mainCurveConn1.direction, 0.5))
                        {
                            foreach (CRevConnector conn in crossElem.connectors)
                            {
                                if (conn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    conn.size = mainCurveConn1.size;
                                    crossMainConnEnd = conn;
                                }

                                if (conn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    conn.size = mainCurveConn2.size;
                                    crossMainConnStart = conn;
                                }
                            }

                            foreach (CRevConnector conn in crossElem.connectors)
                            {
                                if (conn.isOppositeDirection(branchCurveConn1.direction))
                                {
                                    conn.size = branchCurveConn1.size;
                                    teeEnd = conn;
                                }

                                if (conn.isOppositeDirection(branchCurveConn2.direction))
                                {
                                    conn.size = branchCurveConn2.size;
                                    teeEnd2 = conn;
                                }
                            }
                        }
                        else
                        {
                            foreach (CRevConnector conn in crossElem.mainConnectors())
                            {
                                if (conn.isOppositeDirection(branchCurveConn1.direction))
                                {
                                    conn.size = branchCurveConn1.size;
                                    teeEnd = conn;
                                }

                                if (conn.isOppositeDirection(branchCurveConn2.direction))
                                {
                                    conn.size = branchCurveConn2.size;
                                    teeEnd2 = conn;
                                }
                            }

                            foreach (CRevConnector conn in crossElem.branchConnectors())
                            {
                                if (conn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    conn.size = mainCurveConn1.size;
                                    crossMainConnEnd = conn;
                                }

                                if (conn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    conn.size = mainCurveConn2.size;
                                    crossMainConnStart = conn;
                                }
                            }
                        }

                        crossElem.OwnerDocument.Regenerate();
                        // Non-vertical curves keep their own Z and take the cross connector's X
                        // and Y; vertical curves keep X and Y and take the connector's Z. The
                        // result is then joined, with a transition when sizes differ.
                        Autodesk.Revit.DB.XYZ tmpXYZ = null;
                        if (!branchCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ) &&
                            !branchCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                        {
                            tmpXYZ = new Autodesk.Revit.DB.XYZ(teeEnd.connector.Origin.X,
                                                           teeEnd.connector.Origin.Y,
                                                           branchCurveConn1.connector.Origin.Z);
                        }
                        else
                        {
                            tmpXYZ = new Autodesk.Revit.DB.XYZ(branchCurveConn1.connector.Origin.X,
                                                           branchCurveConn1.connector.Origin.Y,
                                                           teeEnd.connector.Origin.Z);
                        }
                        branchCurveConn1.connector.Origin = tmpXYZ;
                        if (branchCurveConn1.isReducerNeededWith(teeEnd))
                            CRevCurveElement.connectWithTransition(branchCurveConn1, teeEnd);
                        else
                            teeEnd.connector.ConnectTo(branchCurveConn1.connector);

                        if (!branchCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ) &&
                            !branchCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                        {
                            tmpXYZ = new Autodesk.Revit.DB.XYZ(teeEnd2.connector.Origin.X,
                                                           teeEnd2.connector.Origin.Y,
                                                           branchCurveConn2.connector.Origin.Z);
                        }
                        else
                        {
                            tmpXYZ = new Autodesk.Revit.DB.XYZ(branchCurveConn2.connector.Origin.X,
                                                           branchCurveConn2.connector.Origin.Y,
                                                           teeEnd2.connector.Origin.Z);
                        }
                        branchCurveConn2.connector.Origin = tmpXYZ;
                        if (branchCurveConn2.isReducerNeededWith(teeEnd2))
                            CRevCurveElement.connectWithTransition(branchCurveConn2, teeEnd2);
                        else
                            teeEnd2.connector.ConnectTo(branchCurveConn2.connector);

                        if ((bool)crossMainConnEnd)
                        {
                            if (!mainCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ) && !mainCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                            {
                                tmpXYZ = new Autodesk.Revit.DB.XYZ(crossMainConnEnd.connector.Origin.X, crossMainConnEnd.connector.Origin.Y, mainCurveConn1.connector.Origin.Z);
                            }
                            else
                            {
                                tmpXYZ = new Autodesk.Revit.DB.XYZ(mainCurveConn1.connector.Origin.X, mainCurveConn1.connector.Origin.Y, crossMainConnEnd.connector.Origin.Z);
                            }
                            mainCurveConn1.connector.Origin = tmpXYZ;
                            if (mainCurveConn1.isReducerNeededWith(crossMainConnEnd))
                                CRevCurveElement.connectWithTransition(mainCurveConn1, crossMainConnEnd);
                            else
                                crossMainConnEnd.connector.ConnectTo(mainCurveConn1.connector);
                        }
                        if ((bool)crossMainConnStart)
                        {
                            if (!mainCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ) && !mainCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                            {
                                tmpXYZ = new Autodesk.Revit.DB.XYZ(crossMainConnStart.connector.Origin.X, crossMainConnStart.connector.Origin.Y, mainCurveConn2.connector.Origin.Z);
                            }
                            else
                            {
                                tmpXYZ = new Autodesk.Revit.DB.XYZ(mainCurveConn2.connector.Origin.X, mainCurveConn2.connector.Origin.Y, crossMainConnStart.connector.Origin.Z);
                            }
                            mainCurveConn2.connector.Origin = tmpXYZ;
                            if (mainCurveConn2.isReducerNeededWith(crossMainConnStart))
                                CRevCurveElement.connectWithTransition(mainCurveConn2, crossMainConnStart);
                            else
                                crossMainConnStart.connector.ConnectTo(mainCurveConn2.connector);
                        }

                        thead.CurrentCulture = oldCulture;
                        crossElem.inheritParameters(refCurve);
                        crossElem.updateParameters();
                        return true;
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Fits a placed zigzag (offset) fitting between two parallel connectors. The fitting is
        /// rotated onto main curve 1 and, if the offset plane is not horizontal, turned −90° about
        /// that curve. The offset and height parameters are set with signs chosen so the far
        /// connector lands on main curve 2. Finally the connectors are sized and both curve ends
        /// are joined. Returns false when the first rotation fails or Revit throws
        /// InvalidOperationException.
        /// </summary>
        private Boolean ConnectWithZigzagFitting(CRevProductElement zigzagElem, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2, Autodesk.Revit.DB.XYZ normal, 
                                                        double fittingHeight, double fittingHoriOffset)
        {
            if ((bool)zigzagElem)
            {
                try
                {
                    using (CRevCurveElement refCurve = new CRevCurveElement(mainCurveConn1.owner))
                    {
                        Autodesk.Revit.DB.XYZ zigzagPos = zigzagElem.locationPoint;
                        CRevConnector tee1 = zigzagElem.mainConnectors().connectorAt(0);
                        CRevConnector tee2 = zigzagElem.mainConnectors().connectorAt(1);
                        // The main connector facing local −X becomes tee1. Every other main
                        // connector becomes tee2, so with two main connectors tee2 is the
                        // remaining one.
                        foreach (CRevConnector conn in zigzagElem.mainConnectors())
                        {
                            if (conn.direction.IsAlmostEqualTo(XYZ.BasisX.Negate(), 0.1))
                            {
                                tee1 = conn;
                            }
                            else
                            {
                                tee2 = conn;
                            }
                        }

                        bool rotateRet = zigzagElem.rotate(tee1, mainCurveConn1);
                        if (rotateRet == false)
                            return false;

                        zigzagElem.moveTo(zigzagPos);
                        zigzagElem.OwnerDocument.Regenerate();

                        bool bRotateByZ = false;
                        // A normal that is not ±Z means the offset plane is not horizontal. The
                        // fitting is then turned −90° about main curve 1 and bRotateByZ records
                        // this for the height check and the sizing below.
                        if (!normal.IsAlmostEqualTo(XYZ.BasisZ) && !normal.IsAlmostEqualTo(XYZ.BasisZ.Negate()))
                        {
                            rotateRet = zigzagElem.rotate(mainCurveConn1.direction, -Math.PI / 2);
                            bRotateByZ = true;
                        }

                        CalleRia.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVan.NorroVanRes.ResourceManager.GetString("ZigzagOffset"), fittingHoriOffset);
                        zigzagElem.OwnerDocument.Regenerate();

                        // The height parameter is only ever written here with a negative value. In
                        // the rotated case that happens when tee2 and main curve 2 differ in Z by
                        // more than 0.0001. Otherwise it happens when main curve 2's origin is not
                        // on tee2's line within 0.1.
                        if (bRotateByZ)
                        {
                            if (Math.Abs(tee2.connector.Origin.Z - mainCurveConn2.connector.Origin.Z) > 0.0001)
                                CalleRia.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVan.NorroVanRes.ResourceManager.GetString("ZigzagHeight"), -fittingHeight);
                        }
                        else
                        {
                            if (!CRevGeomUtils.isPointInLine(tee2.connector.Origin, tee2.direction, mainCurveConn2.connector.Origin, 0.1))
                                CalleRia.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVan.NorroVanRes.ResourceManager.GetString("ZigzagHeight"), -fittingHeight);
                        }

                        // For a positive offset, the offset sign is flipped when tee2 is still off
                        // main curve 2's line after regeneration. Offsets at or below 0.0001 are
                        // never flipped.
                        if (fittingHoriOffset > 0.0001)
                        {
                            zigzagElem.OwnerDocument.Regenerate();
                            if (!CRevGeomUtils.isPointInLine(tee2.connector.Origin, tee2.direction, mainCurveConn2.connector.Origin, 0.1))
                            {
                                CalleRia.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVan.NorroVanRes.ResourceManager.GetString("ZigzagOffset"), -fittingHoriOffset);
                            }
                        }

                        var thead = System.Threading.Thread.CurrentThread;
                        var oldCulture = thead.CurrentCulture;
                        if (thead.CurrentCulture.Name != "en-US")
                        {
                            thead.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                        }

                        foreach (CRevConnector conn in zigzagElem.mainConnectors())
                        {
                            if (conn.isOppositeDirection(mainCurveConn1.direction))
                            {
                                // In the rotated case the connector's width and height axes are
                                // turned, so width is set from the curve's height and height from
                                // its width. Example: a 400×200 mm curve gives a connector 200 mm
                                // wide and 400 mm high. Round connectors take half the diameter as
                                // their radius.
                                if (!bRotateByZ)
                                {
                                    conn.size = mainCurveConn1.size;
                                }
                                else
                                {
                                    if (conn.isRound()) // If connector is circle, set Radius directly.
                                    {
                                        conn.connector.Radius = RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn1.size.Diameter * 0.5);
                                    }
                                    else
                                    {
                                        conn.connector.Width = RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn1.size.Height);
                                        conn.connector.Height = RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn1.size.Width);
                                    }
                                }

                                tee1 = conn;
                            }
                            if (conn.isOppositeDirection(mainCurveConn2.direction))
                            {
                                if (!bRotateByZ)
                                {
                                    conn.size = mainCurveConn2.size;
                                }
                                else
                                {
                                    if (conn.isRound()) // If connector is circle, set Radius directly.
                                    {
                                        conn.connector.Radius = RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn2.size.Diameter * 0.5);
                                    }
                                    else
                                    {
                                        conn.connector.Width = RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn2.size.Height);
                                        conn.connector.Height = RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn2.size.Width);
                                    }
                                }

                                tee2 = conn;
                            }
                        }
                        zigzagElem.OwnerDocument.Regenerate();

                        if ((bool)tee1)
                        {
                            // The curve ends take the fitting connector's X and Y but keep their
                            // own Z, whether or not the curve is vertical.
                            mainCurveConn1.connector.Origin = new XYZ(tee1.connector.Origin.X, tee1.connector.Origin.Y, mainCurveConn1.connector.Origin.Z);
                            if (mainCurveConn1.isReducerNeededWith(tee1))
                                CRevCurveElement.connectWithTransition(mainCurveConn1, tee1);
                            else
                                tee1.connector.ConnectTo(mainCurveConn1.connector);
                        }
                        if ((bool)tee2)
                        {
                            mainCurveConn2.connector.Origin = new XYZ(tee2.connector.Origin.X, tee2.connector.Origin.Y, mainCurveConn2.connector.Origin.Z);
                            if (mainCurveConn2.isReducerNeededWith(tee2))
                                CRevCurveElement.connectWithTransition(mainCurveConn2, tee2);
                            else
                                tee2.connector.ConnectTo(mainCurveConn2.connector);
                        }

                        thead.CurrentCulture = oldCulture;
                        zigzagElem.inheritParameters(refCurve);
                        zigzagElem.updateParameters();
                        return true;
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Cable tray version of the zigzag fit with no second rotation. The height parameter is
        /// written negative only when the far connector's Z differs from main curve 2 by more than
        /// 0.0001. The offset is written positive and flipped when the far connector is still off
        /// main curve 2's line. Connector sizes are copied directly, with no width/height swap.
        /// Returns false when rotation fails or Revit throws InvalidOperationException.
        /// </summary>
        private Boolean ConnectWithCableTrayZigzagFitting(CRevProductElement zigzagElem, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2,
                                                            double fittingHeight, double fittingHoriOffset)
        {
            if ((bool)zigzagElem)
            {
                try
                {
                    using (CRevCurveElement refCurve = new CRevCurveElement(mainCurveConn1.owner))
                    {
                        Autodesk.Revit.DB.XYZ zigzagPos = zigzagElem.locationPoint;
                        CRevConnector zigzagMainConn1 = zigzagElem.mainConnectors().connectorAt(0);
                        CRevConnector zigzagMainConn2 = zigzagElem.mainConnectors().connectorAt(1);
                        foreach (CRevConnector conn in zigzagElem.mainConnectors())
                        {
                            if (conn.direction.IsAlmostEqualTo(XYZ.BasisX.Negate(), 0.1))
                            {
                                zigzagMainConn1 = conn;
                            }
                            else
                            {
                                zigzagMainConn2 = conn;
                            }
                        }

                        bool rotateRet = zigzagElem.rotate(zigzagMainConn1, mainCurveConn1);
                        if (rotateRet == false)
                            return false;

                        zigzagElem.moveTo(zigzagPos);
                        zigzagElem.OwnerDocument.Regenerate();

                        if (Math.Abs(zigzagMainConn2.connector.Origin.Z - mainCurveConn2.connector.Origin.Z) > 0.0001)
                        {
                            CalleRia.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVan.NorroVanRes.ResourceManager.GetString("ZigzagHeight"), -fittingHeight);
                        }
                        // The offset is written after the height; for positive offsets a
                        // regeneration then shows whether the sign has to be flipped.
                        CalleRia.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVan.NorroVanRes.ResourceManager.GetString("ZigzagOffset"), fittingHoriOffset);
                        if (fittingHoriOffset > 0.0001)
                        {
                            zigzagElem.OwnerDocument.Regenerate();
                            if (!CRevGeomUtils.isPointInLine(zigzagMainConn2.connector.Origin, zigzagMainConn2.direction, mainCurveConn2.connector.Origin, 0.1))
                            {
                                CalleRia.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVan.NorroVanRes.ResourceManager.GetString("ZigzagOffset"), -fittingHoriOffset);
                            }
                        }
                        zigzagElem.OwnerDocument.Regenerate();

                        var thead = System.Threading.Thread.CurrentThread;
                        var oldCulture = thead.CurrentCulture;
                        if (thead.CurrentCulture.Name != "en-US")
                        {
                            thead.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                        }

                        foreach (CRevConnector conn in zigzagElem.mainConnectors())
                        {
                            if (conn.isOppositeDirection(mainCurveConn1.direction))
                            {
                                conn.size = mainCurveConn1.size;
                                zigzagMainConn1 = conn;
                            }
                            if (conn.isOppositeDirection(mainCurveConn2.direction))
                            {
                                conn.size = mainCurveConn2.size;
                                zigzagMainConn2 = conn;
                            }
                        }
                        zigzagElem.OwnerDocument.Regenerate();

                        if ((bool)zigzagMainConn1)
                        {
                            mainCurveConn1.connector.Origin = new XYZ(zigzagMainConn1.connector.Origin.X, zigzagMainConn1.connector.Origin.Y, mainCurveConn1.connector.Origin.Z);
                            if (mainCurveConn1.isReducerNeededWith(zigzagMainConn1))
                                CRevCurveElement.connectWithTransition(mainCurveConn1, zigzagMainConn1);
                            else
                                zigzagMainConn1.connector.ConnectTo(mainCurveConn1.connector);
                        }
                        if ((bool)zigzagMainConn2)
                        {
                            mainCurveConn2.connector.Origin = new XYZ(zigzagMainConn2.connector.Origin.X, zigzagMainConn2.connector.Origin.Y, mainCurveConn2.connector.Origin.Z);
                            if (mainCurveConn2.isReducerNeededWith(zigzagMainConn2))
                                CRevCurveElement.connectWithTransition(mainCurveConn2, zigzagMainConn2);
                            else
                                zigzagMainConn2.connector.ConnectTo(mainCurveConn2.connector);
                        }

                        thead.CurrentCulture = oldCulture;
                        zigzagElem.inheritParameters(refCurve);
                        zigzagElem.updateParameters();
                        return true;
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps an alignment value to the resource-provided parameter name for it. Values other
        /// than the three named cases return the initial empty name.
        /// </summary>
        private string ToHorizontAlignmentString(HorizontAlignment alignment)
        {
            string res = "";
            switch (alignment)
            {
                case HorizontAlignment.HorizontRight:
                    {
                        res = NorroVan.NorroVanRes.ResourceManager.GetString("HorizontRight");
                    }
                    break;

                case HorizontAlignment.HorizontLeft:
                    {
                        res = NorroVan.NorroVanRes.ResourceManager.GetString("HorizontLeft");
                    }
                    break;

                case HorizontAlignment.HorizontMiddle:
                    {
                        res = NorroVan.NorroVanRes.ResourceManager.GetString("HorizontMiddle");
                    }
                    break;

                default:
                    break;
            }

            return res;
        }

        /// <summary>
        /// Vertical counterpart of ToHorizontAlignmentString, covering top, bottom and middle.
        /// </summary>
        private string ToVerticalAlignmentString(VerticalAlignment alignment)
        {
            string res = "";
            switch (alignment)
            {
                case VerticalAlignment.VerticalTop:
                    {
                        res = NorroVan.NorroVanRes.ResourceManager.GetString("VerticalTop");
                    }
                    break;

                case VerticalAlignment.VerticalBottom:
                    {
                        res = NorroVan.NorroVanRes.ResourceManager.GetString("VerticalBottom");
                    }
                    break;

                case VerticalAlignment.VerticalMiddle:
                    {
                        res = NorroVan.NorroVanRes.ResourceManager.GetString("VerticalMiddle");
                    }
                    break;

                default:
                    break;
            }

            return res;
        }

        /// <summary>
        /// Sets the boolean parameter of every horizontal alignment to false except the excluded
        /// one, which keeps its current value. The vertical version below works the same way.
        /// </summary>
        private void SetDefualtHorizontalParaValueForTeeFitting(FamilyInstance tee, HorizontAlignment excludedHAlli)
        {
            foreach (HorizontAlignment ass in Enum.GetValues(typeof(HorizontAlignment)))
            {
                if (excludedHAlli == ass)
                    continue;

                CalleRia.RevitInteractionEx.SetInstanceParameterValue(tee, ToHorizontAlignmentString((HorizontAlignment)ass), false);
            }
        }

        private void SetDefualtVerticalParaValueForTeeFitting(FamilyInstance tee, VerticalAlignment excludedVAlli)
        {
            foreach (VerticalAlignment ass in Enum.GetValues(typeof(VerticalAlignment)))
            {
                if (excludedVAlli == ass)
                    continue;

                CalleRia.RevitInteractionEx.SetInstanceParameterValue(tee, ToVerticalAlignmentString((VerticalAlignment)ass), false);
            }
        }

        /// <summary>
        /// Connects two segments with a transition, choosing the reducer from the segment types and
        /// the mcFittings flags. For duct transitions it adds a temporary routing rule at index 0;
        /// for cable trays it temporarily swaps the curve type's Transition. After connecting it
        /// copies insulation and the cable tray service type, then removes the rule or restores the
        /// Transition. Round ducts with the round-reducer option take a separate placement path and
        /// return early.
        /// </summary>
        private Boolean ConnectTwoSegmentsWithTransition(CRevCurveElement firstSegmentElement, CRevCurveElement secondSegmentElement, TalroRiottings mcFittings)
        {
            FamilySymbol reducerFitting = null;
            CRevProductElement fitting;
            Boolean bFlag, bConduit, bType;

            FamilySymbol originReducer = null;
            bFlag = false;
            bType = false;
            // bType is always false here, so bConduit is true only when the first segment is a
            // cable tray; it selects the Transition restore instead of rule removal during
            // cleanup.
            bConduit = firstSegmentElement.isCableTray() ? true : bType;

            if (firstSegmentElement.isDuct())
            {
                if ((firstSegmentElement.isRectangular() && secondSegmentElement.isRound()) ||
                    (firstSegmentElement.isRound() && secondSegmentElement.isRectangular()))
                {
                    reducerFitting = getDuctRectAndRoundReducerFitting();
                    if (!reducerFitting.IsActive)
                        reducerFitting.Activate();

                    // Adds the rect-to-round reducer at index 0 of its rule group so it takes
                    // priority. bFlag tells the cleanup step to remove from that group.
                    var originRule = new RoutingPreferenceRule(reducerFitting.Id, CRevCurveType.routingPreferenceRuleDescription(RoutingPreferenceRuleGroupType.TransitionsRectangularToRound));
                    firstSegmentElement.curveType.curveType.RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.TransitionsRectangularToRound, originRule, 0);

                    bFlag = true;
                }
            }

            // If a rect-to-round rule was already added, no second rule or reducer is used here,
            // and cleanup removes only the rect-to-round rule.
            if (!bFlag && mcFittings.IsCheckDuctReducer && firstSegmentElement.isDuct() && firstSegmentElement.isRectangular())
            {
                reducerFitting = getDuctRectEccentricReducerFitting();
                if (!reducerFitting.IsActive)
                    reducerFitting.Activate();

                // Adds the eccentric rectangular reducer at index 0 of the Transitions group; the
                // cleanup removes index 0 of the same group afterwards.
                var neededRule = new RoutingPreferenceRule(reducerFitting.Id, CRevCurveType.routingPreferenceRuleDescription(RoutingPreferenceRuleGroupType.Transitions));
                firstSegmentElement.curveType.curveType.RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.Transitions, neededRule, 0);

            }
            else if (!bFlag && mcFittings.IsCheckRoundDuctReducer && firstSegmentElement.isDuct() && firstSegmentElement.isRound())
            {
                // Uses the first segment's main connector nearest the second segment's start, and
                // the second's nearest the first's start. ConnectWithRoundDuctReducerFitting then
                // handles placement, so insulation and service type are not applied on this path.
                CRevConnector firstEndConn = firstSegmentElement.mainConnectors().nearestConnector(secondSegmentElement.startPoint);
                CRevConnector secondEndConn = secondSegmentElement.mainConnectors().nearestConnector(firstSegmentElement.startPoint);
                return ConnectWithRoundDuctReducerFitting(firstEndConn, secondEndConn);
            }
            else if (mcFittings.IsCheckCableTrayReducer && firstSegmentElement.isCableTray())
            {
                // The current Transition is saved so the eccentric cable tray reducer can be
                // substituted just for this connection and the original put back afterwards.
                originReducer = firstSegmentElement.curveType.curveType.Transition;
                bool isLadder = IsLadderCableTray(firstSegmentElement.element);
                reducerFitting = getCableTrayEccentricReducerFitting(isLadder);
                if (!reducerFitting.IsActive)
                    reducerFitting.Activate();

                firstSegmentElement.curveType.curveType.Transition = reducerFitting;
            }

            // Runs even when no option applied, in which case the curve type's existing routing
            // rules pick the transition fitting.
            fitting = firstSegmentElement.connectWithTransition(secondSegmentElement);

            AddInsulationForFitting(fitting, firstSegmentElement, secondSegmentElement, null, null);
            AddInsulationForNeighbourByFitting(fitting);
            AddServiceTypeForCableTrayFitting(fitting, firstSegmentElement);

            // Cleanup runs only when a reducer was substituted, which is the only time
            // reducerFitting is non-null. It removes the index-0 rule that was added, or restores
            // the saved cable tray Transition.
            if (reducerFitting != null)
            {
                if (!bConduit)
                {
                    if (!bFlag)
                        firstSegmentElement.curveType.curveType.RoutingPreferenceManager.RemoveRule(RoutingPreferenceRuleGroupType.Transitions, 0);
                    else
                        firstSegmentElement.curveType.curveType.RoutingPreferenceManager.RemoveRule(RoutingPreferenceRuleGroupType.TransitionsRectangularToRound, 0);
                }
                else
                {
                    firstSegmentElement.curveType.curveType.Transition = originReducer;
                }
            }

            return fitting != null ? true : false;
        }

        /// <summary>
        /// Creates a tap from the main segment to the branch, then copies insulation and service
        /// type from the segments. Returns whether a fitting was created.
        /// </summary>
        private Boolean ConnectTwoSegmentsWithTapFitting(CRevCurveElement mainSegment, CRevCurveElement branchSegment)
        {
            var fitting = mainSegment.connectWithTap(branchSegment);

            AddInsulationForFitting(fitting, mainSegment, branchSegment, null, null);
            AddInsulationForNeighbourByFitting(fitting);
            AddServiceTypeForCableTrayFitting(fitting, mainSegment);
            return fitting != null ? true : false;
        }

        /// <summary>
        /// Sanitary-classified pipes with IsCheckDrainageTee set, and any call with either
        /// drainage-function flag set, are routed to ConenctThreeSegmetnsWithSanitaryTee; the flag
        /// route does not check the pipe classification. Otherwise the branch is connected through
        /// a lateral tee between the two main connectors facing each other.
        /// </summary>
        private Boolean ConnectThreeSegmentsWithLateralTeeBranch(CRevCurveElement mainSegment1, CRevCurveElement mainSegment2, CRevCurveElement branchSegment, TalroRiottings mcFittings)
        {
            if (CalleRia.RevitModifyInteraction.PipeSystemClassificationIsSanitary(getCurDoc(), mainSegment1.ApiElement)
                    &&mcFittings.IsCheckDrainageTee)
            {
                return ConenctThreeSegmetnsWithSanitaryTee(mainSegment1, mainSegment2, branchSegment, mcFittings);
            }
            else if (mcFittings.IsDrainageFunctionSystem1 || mcFittings.IsDrainageFunctionSystem2)
            {
                return ConenctThreeSegmetnsWithSanitaryTee(mainSegment1, mainSegment2, branchSegment, mcFittings);
            }
            else
            {
                // Each main segment's end connector nearest the other segment's start point is
                // used as the tee's main side.
                var mainConn1 = mainSegment1.endConnectors.nearestConnector(mainSegment2.startPoint);
                var mainConn2 = mainSegment2.endConnectors.nearestConnector(mainSegment1.startPoint);
                var fitting = branchSegment.connectWithLateralTee(mainConn1, mainConn2);

                AddInsulationForFitting(fitting, branchSegment, mainSegment1, mainSegment2, null);
                AddInsulationForNeighbourByFitting(fitting);
                AddServiceTypeForCableTrayFitting(fitting, mainSegment1);
                return fitting != null ? true : false;
            }
        }

        /// <summary>
        /// Insulates the fitting with the thickness and series of the largest-area curve among the
        /// non-null arguments, read in order. On equal area the thicker insulation wins. Trailing
        /// nulls end the comparison early. Each curve is re-wrapped from its element so values
        /// reflect the model after connecting. Thickness at or below 0.0001 means no insulation is
        /// added. Returns true whenever fitting and curveEle1 are non-null.
        /// </summary>
        private Boolean AddInsulationForFitting(CRevProductElement fitting, CRevCurveElement curveEle1, CRevCurveElement curveEle2, CRevCurveElement curveEle3, CRevCurveElement curveEle4)
        {
            if (fitting != null && curveEle1 != null)
            {
                curveEle1 = new CRevCurveElement(curveEle1.element);
                double insulationThickness = curveEle1.iThickness;
                string serie = curveEle1.iSerie;
                CRevCurveElement fromCurveEle = curveEle1;

                if (curveEle2 == null)
                {
                    if (insulationThickness > 0.0001)
                        CRevUtil.insulate(fitting.ApiElement, insulationThickness, serie);

                    return true;
                }
                curveEle2 = new CRevCurveElement(curveEle2.element);

                // Example: curve 1 with area 0.2 and 25 insulation against curve 2 with area 0.3
                // and 0 insulation. Curve 2 wins on area, its thickness 0 is below the threshold,
                // and the fitting gets no insulation.
                if (curveEle2.dimensions.Area() > curveEle1.dimensions.Area())
                {
                    insulationThickness = curveEle2.iThickness;
                    serie = curveEle2.iSerie;
                    fromCurveEle = curveEle2;
                }
                else if (curveEle2.dimensions.Area() == curveEle1.dimensions.Area())
                {
                    if (curveEle2.iThickness > curveEle1.iThickness)
                    {
                        insulationThickness = curveEle2.iThickness;
                        serie = curveEle2.iSerie;
                        fromCurveEle = curveEle2;
                    }
                }

                if (curveEle3 == null)
                {
                    if (insulationThickness > 0.0001)
                        CRevUtil.insulate(fitting.ApiElement, insulationThickness, serie);

                    return true;
                }
                curveEle3 = new CRevCurveElement(curveEle3.element);

                if (curveEle3.dimensions.Area() > fromCurveEle.dimensions.Area())
                {
                    insulationThickness = curveEle3.iThickness;
                    serie = curveEle3.iSerie;
                    fromCurveEle = curveEle3;
                }
                else if (curveEle3.dimensions.Area() == fromCurveEle.dimensions.Area())
                {
                    if (curveEle3.iThickness > fromCurveEle.iThickness)
                    {
                        insulationThickness = curveEle3.iThickness;
                        serie = curveEle3.iSerie;
                        fromCurveEle = curveEle3;
                    }
                }

                if (curveEle4 == null)
                {
                    if (insulationThickness > 0.0001)
                        CRevUtil.insulate(fitting.ApiElement, insulationThickness, serie);

                    return true;
                }
                curveEle4 = new CRevCurveElement(curveEle4.element);

                // The fourth curve can still override thickness and series; fromCurveEle is not
                // updated because no later comparison uses it.
                if (curveEle4.dimensions.Area() > fromCurveEle.dimensions.Area())
                {
                    insulationThickness = curveEle4.iThickness;
                    serie = curveEle4.iSerie;

                }
                else if (curveEle4.dimensions.Area() == fromCurveEle.dimensions.Area())
                {
                    if (curveEle4.iThickness > fromCurveEle.iThickness)
                    {
                        insulationThickness = curveEle4.iThickness;
                        serie = curveEle4.iSerie;

                    }
                }

                if (insulationThickness > 0.0001)
                    CRevUtil.insulate(fitting.ApiElement, insulationThickness, serie);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the cable tray service type string from the curve to the fitting. Returns false
        /// when either argument is null or the source has no such parameter. Returns true even if
        /// the fitting lacks a writable string parameter and nothing is copied.
        /// </summary>
        private Boolean AddServiceTypeForCableTrayFitting(CRevProductElement fitting, CRevCurveElement cableTray)
        {
            if (fitting != null && cableTray != null)
            {
                Parameter paraSrc = cableTray.ApiElement.get_Parameter(BuiltInParameter.RBS_CTC_SERVICE_TYPE);
                if (paraSrc == null)
                    return false;

                var typeStr = paraSrc.AsString();
                Parameter para = fitting.ApiElement.get_Parameter(BuiltInParameter.RBS_CTC_SERVICE_TYPE);
                if (para != null && para.StorageType == StorageType.String)
                {
                    para.Set(typeStr);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses the segment with the larger area. On equal area the thicker insulation wins, and
        /// a full tie returns the second segment.
        /// </summary>
        private Element GetReferenceElementByDimensionAndThickness(CRevCurveElement firstSegmentElement, CRevCurveElement secondSegmentElement)
        {
            if (firstSegmentElement.dimensions.Area() > secondSegmentElement.dimensions.Area())
            {
                return firstSegmentElement.element;
            }
            else if (secondSegmentElement.dimensions.Area() > firstSegmentElement.dimensions.Area())
            {
                return secondSegmentElement.element;
            }

            if (firstSegmentElement.iThickness > secondSegmentElement.iThickness)
            {
                return firstSegmentElement.element;
            }
            else
            {
                return secondSegmentElement.element;
            }
        }

        /// <summary>
        /// Prefers the current active document so document switches after construction are
        /// followed; otherwise it falls back to the document captured in the constructor.
        /// </summary>
        private Autodesk.Revit.DB.Document getCurDoc()
        {
            if(m_uiApplication != null && m_uiApplication.ActiveUIDocument != null)
                return m_uiApplication.ActiveUIDocument.Document;
            return m_document;
        }

        /// <summary>
        /// Delegates to CommonLogic with the current document and the RFA folder built in the
        /// constructor.
        /// </summary>
        private FamilySymbol LoadAndGetSymbolByRfaFileName(string rfaName)
        {
            return CommonLogic.LoadAndGetSymbolByRfaFileName(getCurDoc(), rfaName, m_RFAPath);
        }

        /// <summary>
        /// Collects the ids of the non-curve fittings reachable from each segment's connector that
        /// faces the other segments. For index 0 the reference is the last segment's start point;
        /// every other segment uses the first segment's start point. Example with A, B, C: A starts
        /// from its connector nearest C's start, while B and C start from theirs nearest A's start.
        /// An empty list yields an empty set.
        /// </summary>
        private HashSet<ElementId> GetCommonFittings(List<Element> mainSegments)
        {
            int index = 0;
            CRevCurveElement firstCurve, secondCurve;
            HashSet<ElementId> fittingIdsSet = null;
            HashSet<ElementId> commonFittingIdsSet = new HashSet<ElementId>();

            index = 0;
            foreach (var currentEle in mainSegments)
            {
                CRevConnectorSet conns;

                secondCurve = new CRevCurveElement(currentEle);
                conns = secondCurve.endConnectors;
                fittingIdsSet = new HashSet<ElementId>();

                if (index == 0)
                {
                    firstCurve = new CRevCurveElement(mainSegments[mainSegments.Count - 1]);
                }
                else 
                {
                    firstCurve = new CRevCurveElement(mainSegments[0]);
                }

                CRevConnector beginConn = secondCurve.connectors.nearestConnector(firstCurve.startPoint);
                // The set is filled through the recursive traversal and merged into the result;
                // HashSet union keeps a fitting shared between segments only once.
                TraverseAndGetConnectFittins(beginConn, ref fittingIdsSet);
                commonFittingIdsSet.UnionWith(fittingIdsSet);
                index++;
            }

            return commonFittingIdsSet;
        }

        /// <summary>
        /// Depth-first walk from a connector through its chain of fitting neighbours. It stops at
        /// curves and at connectors with no neighbour. Each fitting reached is added to the set. A
        /// fitting with one end connector or fewer is recorded but not expanded. From every other
        /// fitting, the walk continues through each connected end connector except the one it
        /// entered by, which is recognised by connector Id.
        /// </summary>
        private void TraverseAndGetConnectFittins(CRevConnector inputConn, ref HashSet<ElementId> connectFittings)
        {
            var neiConn = inputConn.neighbour();
            if (neiConn == null)
                return;

            CRevElement fitting = CRevElementFactory.instance.createDetailedElement(neiConn.owner);
            if (fitting == null || fitting.isCurve())
                return;

            connectFittings.Add(fitting.ApiElement.Id);

            CRevConnectorSet conns = fitting.endConnectors;
            if (conns == null || conns.size <= 0 || conns.size == 1)
                return;

            foreach (CRevConnector connector in conns)
            {
                if (connector.neighbour() != null && connector.connector.Id != neiConn.connector.Id)
                {
                    TraverseAndGetConnectFittins(connector, ref connectFittings);
                }
            }
        }
    }
}
