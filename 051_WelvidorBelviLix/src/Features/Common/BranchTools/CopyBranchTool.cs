/*
 * Copies or moves selected MEP branches (ducts, pipes, cable trays or conduits) onto other main
 * segments, to free points, or to the main segments found at chosen levels in Revit, and
 * reconnects each copy with an elbow, tee, tap or cross fitting. Do drives the run. It selects the
 * branches and groups branches that share a fitting. It then shows a modeless toolbar and loops on
 * picking a target. The toolbar switches the picking mode by sending Escape, which cancels the
 * pending pick so the loop can restart in the new mode. Each placement copies the elements with
 * their tags at zero offset, finds the copied first segment by geometry, then moves, mirrors and
 * rotates the copies, sets their level and system, and connects them. All edits run inside one
 * TransactionGroup; state kept in fields (branch lists, picked references, and the curve pieces
 * produced by splitting) is shared between these steps and cleared in Do's finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using WF = System.Windows.Forms;
using Rect = Autodesk.Revit.DB.Rectangle;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Selection;

using MCGeom = Welvidor.Geometry;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Interfaces;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.View;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitCommonUtils;
using System.Collections;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.RevitAPI.Common;
using Welvidor.BelviLix.Common.Project;
using Welvidor.RevitAPI.Document;
namespace Welvidor.BelviLix.Features.Common.BranchTools
{
    public class CopyBranchTool : GuiFeatureImplementationBase, IEnterLeaveHandler
    {
        /// <summary>
        /// Static, so one GUID is made per process and every instance of the tool returns the same
        /// value through MainVMIdentifier.
        /// </summary>
        private static string vmId = Guid.NewGuid().ToString();//为了在Revit关闭的时候关闭窗口

        #region Class members
        /// <summary>
        /// Created by ShowToolBar and closed by HideToolBar; Do passes its native window handle to
        /// TransformBranchesByHook, so the toolbar must be shown before that object is built.
        /// </summary>
        private GUI.Views.ToolWindow toolWindow = null;

        /// <summary>
        /// Its IsFreePoint, IsAccuratePosition, IsSelectLevels and IsSelectViews flags choose the
        /// branch taken in Do's pick loop, and a non-empty SelectedLevelViews ends the outer do
        /// loop.
        /// </summary>
        private Welvidor.BelviLix.ViewModels.CRevToolBarCopyBranchVM toolBarVm = null;

        /// <summary>
        /// Shared with the toolbar view model and the selection helpers; IsCopy decides whether the
        /// originals are deleted afterwards, while IsMirror and RotateAngle feed every transform. A
        /// new instance is made on each ShowToolBar.
        /// </summary>
        private Welvidor.BelviLix.ViewModels.CopyBranchData copyBranchData = null;

        /// <summary>
        /// Defaults to duct curves and is replaced in Do by the category of the first pipe, duct,
        /// cable tray or conduit found in the selected branches; it filters main segment picks and
        /// chooses the fitting and system rules.
        /// </summary>
        private BuiltInCategory category = BuiltInCategory.INVALID;

        /// <summary>
        /// Registered for the chosen category when the edit starts and unregistered in Do's finally
        /// block, so it lives only for one run of the command.
        /// </summary>
        private CRevCurveUpdater curveUpdater = null;

        /// <summary>
        /// At most one help window exists at a time; the field is cleared by HideToolBar or by its
        /// Closed handler.
        /// </summary>
        private GUI.Views.BranchToolsHelpWindow introductionDialogForBranchTools = null;

        private ModelessWindowVM introductionDialogVM = null;

        /// <summary>
        /// Created on the first failed connection and reused for later messages; it is released
        /// only by its own Closed handler.
        /// </summary>
        private GUI.Views.BranchToolsWarningTipsWindow warningTipsWindow = null;

        private ViewModels.CRevBranchToolsWarningTipsVM warningTipsVM = null;

        /// <summary>
        /// One list per selected branch; element [0] of each list is treated as that branch's first
        /// segment when the copy is searched for.
        /// </summary>
        private List<List<ElementId>> elementIdsInBranches = null;

        /// <summary>
        /// For each branch, the elements between the branch and its trunk; the family instances
        /// among them decide grouping and the tap fitting test, and all of them are excluded from
        /// main segment picking.
        /// </summary>
        private List<List<ElementId>> elementIdsFromBranchesToTrunks = null;

        /// <summary>
        /// For each branch, its old main segment ids; entry [0] gives the rotation axis in Do, and
        /// the group's first index picks the entry used for the tap fitting test when connecting.
        /// </summary>
        private List<List<ElementId>> oldMainSegmentIds = null;

        /// <summary>
        /// For each branch, the connector where it leaves its trunk; entry [0]'s coordinate system
        /// supplies the mirror normal, the fallback axes and the preview anchor for every
        /// transform.
        /// </summary>
        private List<Connector> startConnectorsOfBranches = null;

        /// <summary>
        /// For each branch, the point on its old main segment; entry [0] is the move origin for all
        /// copies, so every branch keeps its offset relative to branch 0.
        /// </summary>
        private List<XYZ> pointsOnMainSegments = null;

        /// <summary>
        /// Set by SelectBranches when branches share elements; it switches to the variants that
        /// copy the union of all branches once instead of one branch at a time.
        /// </summary>
        private bool hasDuplicatedElementBetweenBranches = false;

        /// <summary>
        /// Built by CreateBranchesGroup; each group holds one or two branch indexes, and a group's
        /// first index chooses its connector, main point and system.
        /// </summary>
        private List<List<int>> groupBranchIndexes = null;

        /// <summary>
        /// Supplies the mouse and keyboard handlers for the preview during picking and owns the
        /// temporary direct shape, which is deleted after each pick and recreated when accurate
        /// positioning is switched off.
        /// </summary>
        TransformBranchesByHook transformCopiedBranchesByHook = null;

        /// <summary>
        /// Exists only while a pick is running; the level and view dialogs detach and reattach its
        /// keyboard handler around their modal windows.
        /// </summary>
        private MagiThreadHook pickMainSegmentHook = null;
        /// <summary>
        /// The main segment picked for each group, as an element id and a reference point; a single
        /// entry means all groups use that segment. The offset loops point this field at each
        /// height's list in turn.
        /// </summary>
        private IList<KeyValuePair<ElementId, XYZ>> newMainSegmentReferences = null;

        /// <summary>
        /// Created lazily on the first copy and then reused, so the host-to-tag lookup is built
        /// from one container for the whole run.
        /// </summary>
        private DocumentTagContainer documentTagContainer = null;
        //Z:偏移标识高度值 XYZ:自动选中主通风管参考
        private Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>> offsetToNewMainSegmentReferences = null;

        /// <summary>
        /// True only during a levels pick. It stops the reference point from being projected onto
        /// the segment, stops copies from being snapped to segment ends, and makes the offset free
        /// point copy take its level from the stored point.
        /// </summary>
        private bool isSelectLevel = false;

        //XYZ - 主风管上的点, XYZ - 自由点
        private List<KeyValuePair<XYZ, XYZ>> freePointsByOffsetValues = new List<KeyValuePair<XYZ, XYZ>>();
        #endregion

        #region Implementing IGuiFeatureImplementation<T>
        /// <summary>
        /// Creates the duct branch tool 
        /// </summary>
        /// <param name="uiApp"></param>
        public CopyBranchTool(UIApplication uiApp) :
            base(uiApp)
        {
            // Only a default; Do overwrites it once the selected branches reveal their real
            // category.
            category = BuiltInCategory.OST_DuctCurves;
        }

        /// <summary>
        /// ===== Used to store and use the accurate ModelessWindowVM instance
        /// </summary>
        public override string MainVMIdentifier => vmId; 

        /// <summary>
        /// All hvac pipes and hydronics pipes can be copied and connected
        /// </summary>
        /// <returns></returns>
        public override bool Do()
        {
            // Stays false until at least one placement is assimilated. The catch blocks return it
            // unchanged, so a run that finished a copy before failing still reports success.
            bool result = false;

            //添加对视图中SketchPlane是否存在的的判断,如果不存在则提示
            if (Document.ActiveView.SketchPlane == null)
            {
                // Picking points needs a work plane. CreateSketchPlane tries to add one and logs
                // any failure, which is why the plane is checked a second time afterwards.
                CreateSketchPlane();
            }

            if (Document.ActiveView.SketchPlane == null)
            {
                CRevUIUtils.errMsg(66920, "No work plane set in current view!");
                return result;
            }

            // Fills all six branch fields by reference. Because a failure here returns before the
            // try block, no toolbar, updater or transaction group has been created yet and nothing
            // needs cleaning up.
            bool allBranchesAreSuccessfullySelected =
                BranchToolUtils.SelectBranches(UiDocument,
                                               ref elementIdsInBranches,
                                               ref elementIdsFromBranchesToTrunks,
                                               ref oldMainSegmentIds,
                                               ref startConnectorsOfBranches,
                                               ref pointsOnMainSegments,
                                               ref hasDuplicatedElementBetweenBranches);
            if (!allBranchesAreSuccessfullySelected)
            {
                return result;
            }

            groupBranchIndexes = new List<List<int>>();
            // Must run after selection, because grouping reads the trunk paths that SelectBranches
            // has just filled.
            CreateBranchesGroup(groupBranchIndexes);

            // Looks at the branches in order and stops at the first element whose category is one
            // of the four MEP curve kinds; if no such element exists, the duct default set by the
            // constructor stays.
            foreach (List<ElementId> elementsInBranch in elementIdsInBranches)
            {
                bool categoryFound = false;
                foreach (ElementId elementId in elementsInBranch)
                {
                    Element element = Document.GetElement(elementId);
                    if (element != null)
                    {
                        BuiltInCategory elementCategory = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id);
                        if (elementCategory == BuiltInCategory.OST_PipeCurves ||
                            elementCategory == BuiltInCategory.OST_DuctCurves ||
                            elementCategory == BuiltInCategory.OST_CableTray ||
                            elementCategory == BuiltInCategory.OST_Conduit)
                        {
                            category = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id);
                            categoryFound = true;
                            break;
                        }
                    }
                }
                if (categoryFound)
                {
                    break;
                }
            }

            // The axis for mirror and rotation is the direction of branch 0's old main segments;
            // when that cannot be found, the Y basis of branch 0's start connector is used
            // instead.
            XYZ rotateAxisOfMirrorAndRotation = BranchToolUtils.GetDirectionOfMainSegments(Document,
                                                                                           oldMainSegmentIds[0],
                                                                                           startConnectorsOfBranches[0].CoordinateSystem.BasisZ);
            if (rotateAxisOfMirrorAndRotation == null)
            {
                rotateAxisOfMirrorAndRotation = startConnectorsOfBranches[0].CoordinateSystem.BasisY;
            }
            // The connector's Z basis is only a fallback; the active sketch plane's normal
            // replaces it whenever a sketch plane exists.
            XYZ cutPlaneNormalDirection = startConnectorsOfBranches[0].CoordinateSystem.BasisZ;
            SketchPlane sketchPlane = Document.ActiveView.SketchPlane;
            if (sketchPlane != null)
            {
                cutPlaneNormalDirection = sketchPlane.GetPlane().Normal;
            }

            UpdaterId updaterId = null;
            // A fresh GUID is used on every run, so each run registers its own updater id.
            updaterId = new UpdaterId(UiApplication.ActiveAddInId, Guid.NewGuid());
            this.curveUpdater = new CRevCurveUpdater(category, updaterId, false);
            this.curveUpdater.registerUpdater(Document);

            // Every transaction of the run is gathered here, so Revit shows one undo entry per
            // placement in copy mode or one entry for the whole move.
            TransactionGroup transGroup = new TransactionGroup(Document, CRevString.localStr(21998, "Copy Branch"));
            transGroup.Start();

            // The set holds the unique ids of branch and trunk path elements, used for pick
            // exclusion and for deletion in move mode; the list holds only branch elements, in
            // order and with repeats, for the preview.
            HashSet<ElementId> allElementInAllBranches = new HashSet<ElementId>();
            List<ElementId> allElementInAllBranchesList = new System.Collections.Generic.List<ElementId>();
            foreach (List<ElementId> elementsInBranch in elementIdsInBranches)
            {
                allElementInAllBranches.UnionWith(elementsInBranch);
                allElementInAllBranchesList.AddRange(elementsInBranch);
            }
            foreach (List<ElementId> elementsToTrunk in elementIdsFromBranchesToTrunks)
            {
                allElementInAllBranches.UnionWith(elementsToTrunk);
            }
            try
            {
                ShowToolBar();
                
                //需要给工具栏和传输模型添加父子关系
                IntPtr toolBarHandle = new System.Windows.Interop.WindowInteropHelper(this.toolWindow).Handle;
                
                // The preview anchor is half a foot (Revit internal units) along the start
                // connector's unit Z basis from branch 0's main point. For example, main point
                // (10,5,3) with basis (0,1,0) gives (10,5.5,3).
                XYZ startPointToMoveBranches = pointsOnMainSegments[0] + (startConnectorsOfBranches[0].CoordinateSystem.BasisZ) * 1.0 / 2;
                transformCopiedBranchesByHook = new TransformBranchesByHook(UiDocument,
                                                                            toolBarHandle,
                                                                            toolBarVm,
                                                                            category,
                                                                            allElementInAllBranchesList,
                                                                            startPointToMoveBranches,
                                                                            startConnectorsOfBranches[0],
                                                                            cutPlaneNormalDirection,
                                                                            rotateAxisOfMirrorAndRotation);


                // Each pass places the branches once. Copy mode assimilates and goes round again
                // for another target, move mode returns from inside the pass, and the loop stops
                // once a level or view selection has been made.
                do
                {
                    newMainSegmentReferences = null;
                    //该列表用于存放需要排除拾取(X分支时自动搜索到其他通风管)
                    List<ElementId> tempDetectedElementIds = new List<ElementId>();
                    // The branch and trunk path elements, plus the current preview shape, are
                    // excluded so that a pick or an automatic search cannot land on what is being
                    // copied.
                    tempDetectedElementIds.AddRange(allElementInAllBranches);
                    if (transformCopiedBranchesByHook.CopiedDirectShape != null)
                    {
                        tempDetectedElementIds.Add(transformCopiedBranchesByHook.CopiedDirectShape.Id);
                    }

                    XYZ selectPointOnMoveMainSegment = null;

                    List<XYZ> selectLevelHeight = new List<XYZ>();
                    //选择点搜寻主风管并返回主风管参考信息
                    bool allMainSegmentsAreSelected = false;
                    // Picking is retried until one mode completes. A cancel caused by a toolbar
                    // change is swallowed and the flags are read again; a plain Escape is rethrown
                    // to the outer catch, which ends the command.
                    while (true)
                    {
                        selectPointOnMoveMainSegment = null;

                        // The flags are captured before the pick so the catch blocks can tell
                        // whether a toolbar handler changed them while the pick was pending.
                        bool isFreePoint = toolBarVm.IsFreePoint;
                        bool isChangeAccuratePosition = toolBarVm.IsAccuratePosition;
                        selectLevelHeight.Clear();
                        bool isSelectLevel = toolBarVm.IsSelectLevels;
                        bool isSelectViews = toolBarVm.IsSelectViews;
                        try
                        {
                            // Reset on every attempt and set only by the levels branch, so the
                            // views, free point and main segment modes all keep projecting onto
                            // the segment.
                            this.isSelectLevel = false;
                            if (toolBarVm.IsSelectLevels)
                            {
                                this.isSelectLevel = true;
                                foreach (SimpleItemVM itemVM in toolBarVm.SelectedLevelViews)
                                {
                                    Level level = Document.GetElement(Welvidor.RevitAPI.Element.ElemId.Create(itemVM.Id)) as Level;
                                    // Only the Z value is used; a level at elevation 12 becomes
                                    // the point (0,0,12), which is later matched to segments at
                                    // that height.
                                    selectLevelHeight.Add(new XYZ(0, 0, level.ProjectElevation));
                                }

                                allMainSegmentsAreSelected = AutoSearchMainSegmentsByMultipleOffset(tempDetectedElementIds, selectLevelHeight, toolBarVm.IsFreePoint);
                                // Cleared after use so a later attempt does not repeat the level
                                // search; SelectedLevelViews stays filled, and that is what ends
                                // the do loop.
                                toolBarVm.IsSelectLevels = false;
                                break;
                            }
                            else if (toolBarVm.IsSelectViews)
                            {
                                // Views mode accepts both levels and floor plans. A plan
                                // contributes its associated level's elevation, and a plan whose
                                // height is already in the list is skipped.
                                foreach (SimpleItemVM itemVM in toolBarVm.SelectedLevelViews)
                                {
                                    Element elem = Document.GetElement(Welvidor.RevitAPI.Element.ElemId.Create(itemVM.Id));
                                    if (elem != null)
                                    {
                                        if (elem.GetType() == typeof(Level))
                                        {
                                            Level level = Document.GetElement(Welvidor.RevitAPI.Element.ElemId.Create(itemVM.Id)) as Level;
                                            selectLevelHeight.Add(new XYZ(0, 0, level.ProjectElevation));
                                        }
                                        else if (elem.GetType() == typeof(ViewPlan))
                                        {
                                            ViewPlan viewPlan = Document.GetElement(Welvidor.RevitAPI.Element.ElemId.Create(itemVM.Id)) as ViewPlan;
                                            if (viewPlan.GenLevel != null)
                                            {
                                                XYZ xyz = new XYZ(0, 0, viewPlan.GenLevel.ProjectElevation);
                                                if (!selectLevelHeight.Contains(xyz))
                                                {
                                                    selectLevelHeight.Add(xyz);
                                                }
                                            }
                                        }
                                    }
                                }

                                allMainSegmentsAreSelected = AutoSearchMainSegmentsByMultipleOffset(tempDetectedElementIds, selectLevelHeight, toolBarVm.IsFreePoint);
                                toolBarVm.IsSelectViews = false;
                                break;
                            }
                            else if (toolBarVm.IsFreePoint)
                            {
                                // With free point mode on, the pick returns a point rather than
                                // main segments, which sends the dispatch below to the free point
                                // copy.
                                allMainSegmentsAreSelected = PickFreePoint(out selectPointOnMoveMainSegment);
                                break;
                            }
                            else
                            {
                                // Main segment mode fills newMainSegmentReferences; a pick of the
                                // wrong count returns false, and that ends the command.
                                allMainSegmentsAreSelected = SelectMainSegments(tempDetectedElementIds);
                                break;
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            // A Revit cancel with all four flags unchanged is a real Escape from
                            // the user and is rethrown; a changed flag means a toolbar handler
                            // sent Escape, so the loop retries in the new mode.
                            if (isFreePoint == toolBarVm.IsFreePoint
                                && isChangeAccuratePosition == toolBarVm.IsAccuratePosition
                                && isSelectLevel == toolBarVm.IsSelectLevels
                                && isSelectViews == toolBarVm.IsSelectViews)
                            {
                                throw;
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // The .NET cancellation path only compares the free point flag before
                            // deciding whether to rethrow.
                            if (isFreePoint == toolBarVm.IsFreePoint)
                            {
                                throw;
                            }
                        }
                    }

                    // On failure the finally block rolls back the group that is still open; in
                    // copy mode, passes assimilated earlier have already been committed and are
                    // kept.
                    if (!allMainSegmentsAreSelected)
                    {
                        return result;
                    }

                    CRevDisableWarningHandler disableWarningsHandler = null;
                    //判断是复制还是移动，若为移动，则关闭提示交叉的warning
                    if (!copyBranchData.IsCopy)
                    {
                        // In move mode the originals still exist while the copies are made, so the
                        // duplicate instances warning is suppressed for this pass.
                        disableWarningsHandler = new CRevDisableWarningHandler(Document.Application, BuiltInFailures.OverlapFailures.DuplicateInstances);
                    }

                    // Dispatches on what was picked: a free point, level or view heights, or main
                    // segments. The last two each have a variant for branches that share elements.
                    if (selectPointOnMoveMainSegment != null)
                    {
                        CopyBranchesToFreePoint(cutPlaneNormalDirection, rotateAxisOfMirrorAndRotation, selectPointOnMoveMainSegment, null, true);
                    }
                    else if (selectLevelHeight != null && selectLevelHeight.Count > 0)
                    {
                        if (hasDuplicatedElementBetweenBranches)
                        {
                            CopyBranchAndCreateConnectionByOffset_HasDuplicatedElementBetweenBranches(cutPlaneNormalDirection, rotateAxisOfMirrorAndRotation);
                        }
                        else
                        {
                            CopyBranchAndCreateConnectionByOffset(cutPlaneNormalDirection, rotateAxisOfMirrorAndRotation);
                        }

                        // After the copies are connected to the segments found at each height, the
                        // free points returned by the same search get copies as well.
                        CopyBranchesToFreePointByOffsetValues(cutPlaneNormalDirection, rotateAxisOfMirrorAndRotation, selectLevelHeight);
                    }
                    else if (hasDuplicatedElementBetweenBranches)
                    {
                        CopyBranchAndCreateConnection_HasDuplicatedElementBetweenBranches(cutPlaneNormalDirection, rotateAxisOfMirrorAndRotation);
                    }
                    else
                    {
                        CopyBranchAndCreateConnection(cutPlaneNormalDirection, rotateAxisOfMirrorAndRotation);
                    }

                    // Copy mode commits this placement as one undo step and opens a fresh group
                    // for the next pass of the do loop.
                    if (copyBranchData.IsCopy)
                    {
                        result = true;
                        transGroup.Assimilate();
                        transGroup.Start();
                    }
                    else
                    {
                        // Move mode removes the originals and rejoins the old main segments. When
                        // the branches meet one shared fitting, the trunk-side segments are
                        // collected first and reconnected after deletion.
                        bool isTapFitting = BranchToolUtils.IsBranchesConnectedToSameFitting(this.elementIdsFromBranchesToTrunks);
                        if (isTapFitting)
                        {
                            List<List<ElementId>> eidsToConnect = new List<List<ElementId>>();
                            // Collected before the delete, while the start connectors still belong
                            // to live elements.
                            foreach (Connector startConnector in this.startConnectorsOfBranches)
                            {
                                List<ElementId> trunksOnBranch;
                                List<ElementId> branchSementsToTrunk;
                                CRevBranchSelectionTools.GetPointOnMainSegment(this.Document,
                                                                               new CRevConnector(startConnector),
                                                                               out trunksOnBranch,
                                                                               out branchSementsToTrunk);
                                eidsToConnect.Add(branchSementsToTrunk);
                            }

                            using (Transaction transaction = new Transaction(Document, "Connect old main segments"))
                            {
                                transaction.Start();

                                // Regenerating after the delete lets DealWithMainSegments and
                                // ConnectMainSegments work on the model without the removed
                                // branches.
                                Document.Delete(allElementInAllBranches);
                                Document.Regenerate();

                                BranchToolUtils.DealWithMainSegments(allElementInAllBranches, ref eidsToConnect);
                                bool connectSucceed = BranchToolUtils.ConnectMainSegments(this.Document, eidsToConnect);

                                transaction.Commit();
                            }
                        }
                        else
                        {
                            // Otherwise, one helper call rejoins the main segments and deletes the
                            // old branches inside a single transaction.
                            Transaction transaction = new Transaction(Document, "Connect old main segments and delete old branches");
                            transaction.Start();
                            bool connectSucceed = BranchToolUtils.ConnectMainSegmentsAndDeleteOldBranches(this.Document, this.startConnectorsOfBranches, this.elementIdsInBranches);
                            transaction.Commit();
                        }
                        result = true;

                        // The group is renamed so the undo entry describes a move, and move mode
                        // ends after this single placement.
                        transGroup.SetName(CRevString.localStr(21994, "Move Branch"));
                        transGroup.Assimilate();
                        return result;
                    }
                }while(toolBarVm.SelectedLevelViews.Count <= 0);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Any failure here, including a real Escape, ends the command quietly with the
                // current result; the finally block does the cleanup.
                return result;
            }
            catch (OperationCanceledException)
            {
                return result;
            }
            catch (Exception)
            {
                return result;
            }
            finally
            {
                // Shared branch lists are emptied so nothing from this run carries into the next
                // one.
                allElementInAllBranches.Clear();
                allElementInAllBranchesList.Clear();
                this.elementIdsInBranches.Clear();
                this.elementIdsFromBranchesToTrunks.Clear();
                this.oldMainSegmentIds.Clear();

                // The updater is removed whatever happened, so it does not stay registered after
                // the command ends.
                this.curveUpdater?.unRegisterUpdater();
                this.curveUpdater = null;
                if (transformCopiedBranchesByHook != null)
                {
                    transformCopiedBranchesByHook.Dispose();
                }

                HideToolBar();
                // A group that was restarted after the last assimilation, or one that was never
                // finished, is rolled back here; assimilated placements are unaffected.
                if (!transGroup.HasEnded())
                {
                    transGroup.RollBack();
                }
            }

            return result;
        }

        

        /// <summary>
        /// 创建支路组(暂设置为同类型并且有公共行管)
        /// </summary>
        void CreateBranchesGroup(List<List<int>> groupBranchs)
        {
            // Keeps only the family instances from each branch's path to its trunk, so two
            // branches form one group when they pass through the same fitting.
            List<List<ElementId>> eidsToConnect1 = new List<List<ElementId>>();

            foreach (List<ElementId> elemIds in this.elementIdsFromBranchesToTrunks)
            {
                List<ElementId> elemIds1 = new List<ElementId>();

                foreach (ElementId elemId in elemIds)
                {
                    Element elem = this.UiDocument.Document.GetElement(elemId);
                    if (elem is FamilyInstance)
                    {
                        elemIds1.Add(elemId);
                    }
                }

                eidsToConnect1.Add(elemIds1);
            }

            // Records the indexes already placed in a group, so each branch ends up in exactly one
            // group.
            List<int> ss = new List<int>();
            for (int i = 0; i < eidsToConnect1.Count; i++)
            {
                if (!ss.Contains(i))
                {
                    List<int> list = new List<int>();
                    list.Add(i);

                    List<ElementId> tmp11 = eidsToConnect1[i];
                    // Only the first later branch that shares a fitting is paired, so a group has
                    // at most two entries. For example, branches 0, 1 and 2, where 0 and 2 share a
                    // fitting, give the groups [0,2] and [1].
                    for (int j = i + 1; j < eidsToConnect1.Count; j++)
                    {
                        if (ss.Contains(j))
                            continue;

                        bool findSameTrunks = false;
                        List<ElementId> tmp22 = eidsToConnect1[j];
                        foreach (ElementId id in tmp22)
                        {
                            if (tmp11.Contains(id))
                            {
                                findSameTrunks = true;
                                break;
                            }
                        }

                        if (findSameTrunks)
                        {
                            list.Add(j);
                            break;
                        }
                    }

                    ss.AddRange(list);

                    groupBranchs.Add(list);
                }
            }
        }

        #endregion

        #region Implementing IEnterLeaveHandler
        public void OnLeave(Object param)
        {
            // Hands keyboard focus back to the Revit window when the pointer leaves the tool's
            // window.
            CRevUtil.setFocusToRevit();
        }

        public void OnEnter(Object param)
        {
        }
        #endregion

        /// <summary>
        /// 选择主风管
        /// </summary>
        bool SelectMainSegments(List<ElementId> exclusionElementIds)
        {
            // Needs the hook object built in Do for the preview handlers; without it the pick is
            // refused.
            if (this.transformCopiedBranchesByHook == null)
            {
                return false;
            }
            this.pickMainSegmentHook = null;
            try
            {
                // The hook feeds mouse and key events to the selection helpers and to the preview
                // while Revit's selection runs; the finally block detaches it.
                this.pickMainSegmentHook = new MagiThreadHook();
                this.pickMainSegmentHook.OnMouseDown += CRevBranchSelectionTools.PickMouseDownEventHandler;
                this.pickMainSegmentHook.OnMouseUp += CRevBranchSelectionTools.PickMouseUpEventHandler;
                this.pickMainSegmentHook.OnMouseMove += this.transformCopiedBranchesByHook.MouseMoveEventHandler_Hook;
                this.pickMainSegmentHook.KeyPressDownMC += transformCopiedBranchesByHook.KeyboardEventHandler;
                this.pickMainSegmentHook.Start();

                // The inverted id rule removes the excluded elements, and the category rule keeps
                // only segments of the tool's category.
                CRevCategoryFilterRule filter = new CRevCategoryFilterRule(category);
                CRevElementIdFilterRule filterElementId = new CRevElementIdFilterRule(exclusionElementIds);
                filterElementId.inversed = true; // 不将当前已经在管系中选中的图元作为预选
                CRevElementFilter falt = new CRevElementFilter(Document);
                falt.addRule(filterElementId);
                falt.addRule(filter);

                List<MEPSystemClassification> sysClassifications = new List<MEPSystemClassification>();
                List<XYZ> pointOnBranches = new List<XYZ>();
                // One point and one system classification per group, both taken from the group's
                // first branch. Ducts use the connector's classification only when the branch
                // holds devices or terminals; pipes always use it; all other categories are
                // undefined.
                foreach (List<int> indexes in groupBranchIndexes)
                {
                    int firstIndex = indexes[0];

                    Connector startConnector = this.startConnectorsOfBranches[firstIndex];
                    pointOnBranches.Add(this.pointsOnMainSegments[firstIndex]);
                    if ((BuiltInCategory)category == BuiltInCategory.OST_DuctCurves)
                    {
                        if (BranchToolUtils.ContainDevicesOrTerminalsInBranch(Document, elementIdsInBranches[firstIndex]))
                        {
                            CRevConnector cRevConnector = new CRevConnector(startConnector);
                            MEPSystemClassification sysClassification = (MEPSystemClassification)cRevConnector.systemClassification();
                            sysClassifications.Add(sysClassification);
                        }
                        else
                        {
                            sysClassifications.Add(MEPSystemClassification.UndefinedSystemClassification);
                        }
                    }
                    else if ((BuiltInCategory)category == BuiltInCategory.OST_PipeCurves)
                    {
                        CRevConnector cRevConnector = new CRevConnector(startConnector);
                        MEPSystemClassification sysClassification = (MEPSystemClassification)cRevConnector.systemClassification();
                        sysClassifications.Add(sysClassification);
                    }
                    else if ((BuiltInCategory)category == BuiltInCategory.OST_Conduit ||
                             (BuiltInCategory)category == BuiltInCategory.OST_CableTray)
                    {
                        sysClassifications.Add(MEPSystemClassification.UndefinedSystemClassification);
                    }
                    else
                    {
                        sysClassifications.Add(MEPSystemClassification.UndefinedSystemClassification);
                    }
                }
                newMainSegmentReferences = CRevBranchSelectionTools.SelectMultipleMainSegments(UiDocument,
                                                                                               falt,
                                                                                               pointOnBranches,
                                                                                               sysClassifications,
                                                                                               copyBranchData);
                // Accepts one segment per group, or a single segment shared by all groups. For
                // example, with 3 groups a pick of 2 segments is rejected with a message asking
                // for 3.
                if (newMainSegmentReferences == null || (newMainSegmentReferences.Count != this.groupBranchIndexes.Count && newMainSegmentReferences.Count != 1))
                {
                    string noOfMainSegmentsText = CRevString.localStr(66982, "Please select");
                    string numGroup = this.groupBranchIndexes.Count.ToString();
                    numGroup = " " + numGroup + " ";
                    string noOfMainSegmentsText1 = CRevString.localStr(66984, "main segments for branches to be connected into");
                    string tip = noOfMainSegmentsText + numGroup + noOfMainSegmentsText1;
                    CRevUIUtils.errMsg(0, tip);
                    return false;
                }
                return true;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Cancellation is passed up so that Do's pick loop can tell a toolbar switch from
                // a real Escape.
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Welvidor.BelviLix.Interop.Utils.MTrace.WriteLine(Welvidor.BelviLix.Interop.Utils.MTrace.Error, "SelectMainSegments failed, exception: " + ex.Message);
                return false;
            }
            finally
            {
                // The handlers are detached from the same hook they were attached to, and the
                // preview shape is deleted, whether the pick succeeded, failed or was cancelled.
                if (this.pickMainSegmentHook != null)
                {
                    this.pickMainSegmentHook.OnMouseDown -= CRevBranchSelectionTools.PickMouseDownEventHandler;
                    this.pickMainSegmentHook.OnMouseUp -= CRevBranchSelectionTools.PickMouseUpEventHandler;
                    this.pickMainSegmentHook.OnMouseMove -= this.transformCopiedBranchesByHook.MouseMoveEventHandler_Hook;
                    this.pickMainSegmentHook.KeyPressDownMC -= transformCopiedBranchesByHook.KeyboardEventHandler;
                    this.pickMainSegmentHook.Stop();
                    this.pickMainSegmentHook = null;
                    this.transformCopiedBranchesByHook.DeleteTemporaryDirectShape();
                }
            }
        }

        /// <summary>
        /// Lets the user click a point while the live preview runs, with no mouse down or up
        /// handlers attached. It returns true with the point, rethrows a Revit cancel for Do's
        /// loop, and returns false with a null point on any other exception.
        /// </summary>
        bool PickFreePoint(out XYZ freePointCoordinate)
        {
            if (this.transformCopiedBranchesByHook == null)
            {
                freePointCoordinate = null;
                return false;
            }
            freePointCoordinate = null;
            this.pickMainSegmentHook = null;
            try
            {
                this.pickMainSegmentHook = new MagiThreadHook();
                this.pickMainSegmentHook.OnMouseMove += this.transformCopiedBranchesByHook.MouseMoveEventHandler_Hook;
                this.pickMainSegmentHook.KeyPressDownMC += transformCopiedBranchesByHook.KeyboardEventHandler;
                this.pickMainSegmentHook.Start();

                string msg = CRevString.localStr(66980, "Pick a point to place the copied branches");
                freePointCoordinate = UiDocument.Selection.PickPoint(msg);
                return true;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Welvidor.BelviLix.Interop.Utils.MTrace.WriteLine(Welvidor.BelviLix.Interop.Utils.MTrace.Error, "PickFreePoint failed, exception: " + ex.Message);
                return false;
            }
            finally
            {
                if (this.pickMainSegmentHook != null)
                {
                    this.pickMainSegmentHook.OnMouseMove -= this.transformCopiedBranchesByHook.MouseMoveEventHandler_Hook;
                    this.pickMainSegmentHook.KeyPressDownMC -= transformCopiedBranchesByHook.KeyboardEventHandler;
                    this.pickMainSegmentHook.Stop();
                    this.pickMainSegmentHook = null;
                    this.transformCopiedBranchesByHook.DeleteTemporaryDirectShape();
                }
            }
        }

        /// <summary>
        /// Builds the same exclusion and category filter as SelectMainSegments and collects one
        /// system type per group (null where no type applies). The search helper then finds main
        /// segments at every offset height plus the free points, and both results land in fields
        /// read by the copy methods.
        /// </summary>
        bool AutoSearchMainSegmentsByMultipleOffset(List<ElementId> exclusionElementIds, List<XYZ> offsetValues, bool isFreePoint = false)
        {
            CRevCategoryFilterRule filter = new CRevCategoryFilterRule(category);
            CRevElementIdFilterRule filterElementId = new CRevElementIdFilterRule(exclusionElementIds);
            filterElementId.inversed = true; // 不将当前已经在管系中选中的图元作为预选
            CRevElementFilter falt = new CRevElementFilter(Document);
            falt.addRule(filterElementId);
            falt.addRule(filter);

            List<MEPSystemType> systemTypes = new List<MEPSystemType>();
            foreach (List<int> indexes in groupBranchIndexes)
            {
                int firstIndex = indexes[0];

                Connector startConnector = this.startConnectorsOfBranches[firstIndex];
                if ((BuiltInCategory)category == BuiltInCategory.OST_DuctCurves)
                {
                    if (BranchToolUtils.ContainDevicesOrTerminalsInBranch(Document, elementIdsInBranches[firstIndex]))
                    {
                        CRevConnector cRevConnector = new CRevConnector(startConnector);
                        MEPSystemType systemType = (MEPSystemType)cRevConnector.system.mepSystemType;
                        systemTypes.Add(systemType);
                    }
                    else
                    {
                        systemTypes.Add(null);
                    }
                }
                else if ((BuiltInCategory)category == BuiltInCategory.OST_PipeCurves)
                {
                    CRevConnector cRevConnector = new CRevConnector(startConnector);
                    MEPSystemType systemType = (MEPSystemType)cRevConnector.system.mepSystemType;
                    systemTypes.Add(systemType);
                }
                else
                {
                    systemTypes.Add(null);
                }
            }

            // The out argument replaces freePointsByOffsetValues on every call, and the result
            // replaces the offset-to-reference dictionary.
            this.offsetToNewMainSegmentReferences = CRevBranchSelectionTools.SearchAllMainSegmentsByOffsetValue(UiDocument, falt, this.pointsOnMainSegments, this.startConnectorsOfBranches, offsetValues, systemTypes, copyBranchData, isFreePoint, out this.freePointsByOffsetValues);
            this.transformCopiedBranchesByHook.DeleteTemporaryDirectShape();
            // Returns true whenever the search completes; an empty result only means the offset
            // loops have nothing to place.
            return true;
        }

        /// <summary>
        /// Copies each group of branches to its picked main segment. One transform is computed from
        /// branch 0's group, and every branch's copies get that same move, mirror and rotate. Later
        /// groups are then shifted along their branch line onto the segment, and each group is
        /// connected by ConnectBranchToMainSegment.
        /// </summary>
        void CopyBranchAndCreateConnection(XYZ rotateAxis, XYZ directionOfMainSegments, Dictionary<long, CRevCurveElement> curveElementList = null)
        {
            Transaction copyBranchTransaction = null;
            Transaction transactionToDebugMainSementIn3DTest = null;
            CRevDocument revDoc = CRevDocument.get(this.Document);

            try
            {
                // Computed once, from the group that contains branch 0, then reused both to move
                // later groups and to remap their reference points.
                Transform transformFromMainSegmentInDuctline = null;
                XYZ newMainSegmentReferencePoint = null;

                // The offset loops pass in one shared dictionary, so curve pieces created by
                // earlier connections stay visible across heights.
                if (curveElementList == null)
                {
                    curveElementList = new Dictionary<long, CRevCurveElement>();
                }

                //遍历分支组
                for (int i = 0; i < groupBranchIndexes.Count; i++)
                {
                    bool needMove = false;

                    //一组分支
                    List<int> indexes = groupBranchIndexes[i];
                    int firstIndex = indexes[0];

                    // With a single picked segment, every group reads entry 0.
                    int refMainSegmentIndex = (this.newMainSegmentReferences.Count == 1) ? 0 : i;

                    XYZ refPtOnNewMainSegment = this.newMainSegmentReferences[refMainSegmentIndex].Value; // 该点即为距离拾取点最近的点

                    CRevCurveElement revNewMainSegment = null;
                    // When the picked segment was already split by an earlier connection, its id
                    // is in curveElementList. The reference point is then remapped from this
                    // group's old main point through the transform, and the nearest surviving
                    // piece is used instead.
                    if (curveElementList.ContainsKey(Welvidor.RevitAPI.Element.ElemId.GetValue(this.newMainSegmentReferences[refMainSegmentIndex].Key)))
                    {
                        if (transformFromMainSegmentInDuctline != null)
                        {
                            refPtOnNewMainSegment = transformFromMainSegmentInDuctline.OfPoint(this.pointsOnMainSegments[firstIndex]);
                        }
                        revNewMainSegment = GetCurveElementByShortestDistance(curveElementList, refPtOnNewMainSegment);
                    }
                    else
                    {
                        MEPCurve ductNewMainSegment = Document.GetElement(this.newMainSegmentReferences[refMainSegmentIndex].Key) as MEPCurve;
                        revNewMainSegment = new CRevCurveElement(ductNewMainSegment);
                    }



                    // The extra translation and the connection run only when the target segment is
                    // not the element that owns the start connector.
                    if (revNewMainSegment.element.Id != this.startConnectorsOfBranches[i].Owner.Id)
                    {
                        needMove = true;

                        if (!isSelectLevel)
                        {
                            //将参考点投影到主风管上
                            IntersectionResult result = revNewMainSegment.line.Project(refPtOnNewMainSegment);

                            refPtOnNewMainSegment = result.XYZPoint;
                        }


                    }

                    // Endpoints, length, and the reference point's distance to each end are taken
                    // before anything is copied or connected, because connecting splits the
                    // segment. For example, a 10 ft segment with the point 3 ft from end 0 gives 3
                    // and 7.
                    Line newMainSegmentLine = revNewMainSegment.line;
                    XYZ oldNewMainSegmentEndPointOne = newMainSegmentLine.GetEndPoint(0);
                    XYZ oldNewMainSegmentEndPointTwo = newMainSegmentLine.GetEndPoint(1);
                    double oldNewMainSegmentLength = newMainSegmentLine.Length;
                    double oldStartDistanceToPointOne = refPtOnNewMainSegment.DistanceTo(oldNewMainSegmentEndPointOne);
                    double oldEndDistanceToPointOne = refPtOnNewMainSegment.DistanceTo(oldNewMainSegmentEndPointTwo);

                    //计算坐标变换
                    if (transformFromMainSegmentInDuctline == null && firstIndex == 0)
                    {
                        transformFromMainSegmentInDuctline = BranchToolUtils.CalculateTransform(this.pointsOnMainSegments[0],
                                                                                                refPtOnNewMainSegment,
                                                                                                this.startConnectorsOfBranches[0],
                                                                                                rotateAxis,
                                                                                                directionOfMainSegments,
                                                                                                this.copyBranchData.IsMirror,
                                                                                                this.copyBranchData.RotateAngle);

                        newMainSegmentReferencePoint = refPtOnNewMainSegment;
                    }
                    // If the transform could not be calculated, nothing in any group is copied.
                    if (transformFromMainSegmentInDuctline == null)
                    {
                        return;
                    }

                    //复制支路以及置换
                    List<CRevCurveElement> finalSegments = new List<CRevCurveElement>();
                    List<ElementId> newCopyId = new List<ElementId>();
                    // One transaction per group covers copying, transforming, and setting level
                    // and system. It is committed before the move and connect steps, so those work
                    // on copies already in the model.
                    copyBranchTransaction = new Transaction(Document, "Copy branch and set level");
                    copyBranchTransaction.Start();
                    //还是先一个循环复制，不然保留不了标记关系

                    foreach (int index in indexes)
                    {
                        bool containTags = false;

                        //复制图元(添加标记图元)
                        ICollection<ElementId> copiedElementIdList = CopyElementsWithTags(elementIdsInBranches[index], out containTags);
                        newCopyId.AddRange(copiedElementIdList);

                        //找到复制支路的首段
                        CRevCurveElement copiedBranchFirstSegment = SearchFirstSegmentInCopiedBranch(copiedElementIdList, elementIdsInBranches[index][0]);

                        // Only a branch whose first segment copy was found is transformed, given a
                        // level and system, and queued for connection.
                        if (copiedBranchFirstSegment != null)
                        {
                            //变换所复制的支路
                            TransformElements(copiedElementIdList,
                                              this.pointsOnMainSegments[0],
                                              newMainSegmentReferencePoint,
                                              this.startConnectorsOfBranches[0],
                                              rotateAxis,
                                              directionOfMainSegments,
                                              this.copyBranchData.IsMirror,
                                              this.copyBranchData.RotateAngle);

                            //标记已经复制好了,手动移除标记图元
                            if (containTags)
                            {
                                // Tags were needed only while copying; dropping them from the list
                                // keeps the level and system calls limited to the branch elements.
                                RemoveTagsFromList(copiedElementIdList);
                            }

                            //获取应置图元标高
                            XYZ referencePointOnNewMainSegment = null;
                            //获取偏移标识高度值
                            if (offsetToNewMainSegmentReferences != null)
                            {
                                // In offset modes newMainSegmentReferences is the very list stored
                                // as a dictionary value, so this reference comparison finds the
                                // height key for the current offset.
                                foreach (var item in offsetToNewMainSegmentReferences)
                                {
                                    if (newMainSegmentReferences == item.Value)
                                    {
                                        referencePointOnNewMainSegment = item.Key;
                                    }
                                }
                            }

                            //对复制的分支图元设置相同的标高
                            Level levelOfCopiedBranch = revDoc.solveLevelOfElevation(referencePointOnNewMainSegment != null ? referencePointOnNewMainSegment.Z : copiedBranchFirstSegment.endPoint.Z);
                            if (levelOfCopiedBranch == null)
                            {
                                levelOfCopiedBranch = revNewMainSegment.level;
                            }
                            BranchToolUtils.SetLevelForElements(Document, copiedElementIdList, levelOfCopiedBranch);

                            //计算完整支路的系统
                            if ((BuiltInCategory)this.category == BuiltInCategory.OST_DuctCurves &&
                                BranchToolUtils.ContainDevicesOrTerminalsInBranch(Document, elementIdsInBranches[index]))
                            {
                                //对复制的风管分支图元设置相同的系统
                                BranchToolUtils.SetSystemTypeForElements(Document, copiedElementIdList, revNewMainSegment.mepCurve.MEPSystem.GetTypeId(), this.category);

                                //设置Mc系统编码和Mc系统名称
                                BranchToolUtils.SetMCSystemCodeAndNameParameters(Document, copiedElementIdList, copiedBranchFirstSegment, revNewMainSegment);
                            }
                            if ((BuiltInCategory)this.category == BuiltInCategory.OST_Conduit ||
                                (BuiltInCategory)this.category == BuiltInCategory.OST_CableTray)
                            {
                                //设置Mc系统编码和Mc系统名称
                                BranchToolUtils.SetMCSystemCodeAndNameParameters(Document, copiedElementIdList, copiedBranchFirstSegment, revNewMainSegment);
                            }

                            // The collected first segments go to the connector step, where one
                            // entry makes a tee or tap and two entries make a cross.
                            finalSegments.Add(copiedBranchFirstSegment);
                        }
                    }
                    //成功复制后提交
                    copyBranchTransaction.Commit();

                    //移动分支(若分支越过主风管需要缩短)
                    if (needMove)
                    {
                        transactionToDebugMainSementIn3DTest = new Transaction(Document, "Calculate an extra translation for this branch");
                        transactionToDebugMainSementIn3DTest.Start();
                        // For groups after the first, the shared move may leave the branch short
                        // of the segment or past it. The transformed branch line is intersected
                        // with the segment, and the copies are shifted to that intersection.
                        if (firstIndex > 0)
                        {
                            XYZ branchDirection = transformFromMainSegmentInDuctline.OfVector(this.startConnectorsOfBranches[firstIndex].CoordinateSystem.BasisZ);
                            XYZ branchOriginPoint = transformFromMainSegmentInDuctline.OfPoint(this.startConnectorsOfBranches[firstIndex].CoordinateSystem.Origin);
                            XYZ correspondingPointOnMainSegment = transformFromMainSegmentInDuctline.OfPoint(this.pointsOnMainSegments[firstIndex]);//获取转换之后的坐标

                            //如果在三维空间中调整操作后主风管的方向发送变化, 则需重新计算参考点
                            XYZ intersectedPoint = null;
                            XYZ onlineBranchOriginPoint = null;
                            // Lines within the 0.1 tolerance of parallel give no intersection, and
                            // then the copies are not shifted.
                            if (!CRevGeomUtils.isParallel(revNewMainSegment.direction, branchDirection, 0.1))
                            {
                                intersectedPoint = CRevBranchSelectionTools.CalculateIntersectedPointIn3DSpace(revNewMainSegment.direction,
                                                                                                               refPtOnNewMainSegment,
                                                                                                               branchDirection,
                                                                                                               branchOriginPoint,
                                                                                                               out onlineBranchOriginPoint);//计算直线交点
                            }

                            if (intersectedPoint != null)
                            {
                                oldStartDistanceToPointOne = intersectedPoint.DistanceTo(oldNewMainSegmentEndPointOne);
                                oldEndDistanceToPointOne = intersectedPoint.DistanceTo(oldNewMainSegmentEndPointTwo);
                                // If the intersection is farther from end one than the segment is
                                // long, it lies beyond end two, so the copies are moved onto end
                                // two. For example, length 10 with distances 12 and 2 snaps to end
                                // two and sets the distances to 10 and 0; levels mode skips this
                                // snap.
                                if (oldStartDistanceToPointOne > oldNewMainSegmentLength && !isSelectLevel)
                                {
                                    XYZ translation0 = oldNewMainSegmentEndPointTwo - correspondingPointOnMainSegment;
                                    ElementTransformUtils.MoveElements(Document, newCopyId, translation0);
                                    oldStartDistanceToPointOne = oldNewMainSegmentLength;
                                    oldEndDistanceToPointOne = 0;
                                }
                                else if (oldEndDistanceToPointOne > oldNewMainSegmentLength && !isSelectLevel)
                                {
                                    XYZ translation1 = oldNewMainSegmentEndPointOne - correspondingPointOnMainSegment;
                                    ElementTransformUtils.MoveElements(Document, newCopyId, translation1);
                                    oldStartDistanceToPointOne = 0;
                                    oldEndDistanceToPointOne = oldNewMainSegmentLength;
                                }
                                else
                                {
                                    // Inside the segment, the branch's main point is moved
                                    // straight onto the intersection.
                                    XYZ translation2 = intersectedPoint - correspondingPointOnMainSegment;
                                    ElementTransformUtils.MoveElements(Document, newCopyId, translation2);
                                }
                            }
                        }
                        transactionToDebugMainSementIn3DTest.Commit();

                        //连接分支
                        ConnectBranchToMainSegment(finalSegments, 
                                                   revNewMainSegment,
                                                   oldNewMainSegmentLength,
                                                   oldStartDistanceToPointOne,
                                                   oldEndDistanceToPointOne,
                                                   firstIndex,
                                                   ref curveElementList);
                    }
                }
            }
            catch(Exception ex)
            {
                // The error is logged and rethrown so Do's catch ends the command; the finally
                // block rolls back whichever transaction is still open.
                MTrace.WriteLine(MTrace.Error,"Copy branch and set level failed, exception: " + ex.Message);
                throw;
            }
            finally
            {
                if (copyBranchTransaction != null && !copyBranchTransaction.HasEnded())
                {
                    copyBranchTransaction.RollBack();
                }
                if (transactionToDebugMainSementIn3DTest != null && !transactionToDebugMainSementIn3DTest.HasEnded())
                {
                    transactionToDebugMainSementIn3DTest.RollBack();
                }
            }
        }

        /// <summary>
        /// Handles branches that share elements. The union of all branches is copied and
        /// transformed once while the group holding branch 0 is processed, and the copied first
        /// segment of each branch is looked up. Later groups only test whether their branch meets
        /// the segment and, if so, connect their own first segments.
        /// </summary>
        void CopyBranchAndCreateConnection_HasDuplicatedElementBetweenBranches(XYZ rotateAxis, 
                                                                               XYZ directionOfMainSegments,
                                                                               Dictionary<long, CRevCurveElement> curveElementList = null)
        {
            Transaction copyBranchTransaction = null;//避免单一分支存在不可避免问题而影响其他分之的复制
      
            try
            {
                if (curveElementList == null)
                {
                    curveElementList = new Dictionary<long, CRevCurveElement>();
                }
                CRevDocument revDoc = CRevDocument.get(this.Document);

                // The union holds no repeats, so a shared element gets a single copy; first
                // elements keep branch order, so the copied first segments line up with branch
                // indexes.
                List<ElementId> allElementInAllBranches = new List<ElementId>();
                List<ElementId> firstElementInBranches = new List<ElementId>();
                foreach (List<ElementId> branch in elementIdsInBranches)
                {
                    // Except also removes repeats inside the branch itself, because it returns a
                    // set.
                    allElementInAllBranches.AddRange(branch.Except(allElementInAllBranches).ToList());
                    firstElementInBranches.Add(branch[0]);
                }

                Transform transform = null;
                List<CRevCurveElement> copiedFirstSegments = null;
                //重复遍历分支组
                for (int i = 0; i < groupBranchIndexes.Count; i++)
                {
                    List<int> indexes = groupBranchIndexes[i];
                    int firstIndex = indexes[0];//与(indexes.First)是等价的

                    int refMainSegmentIndex = (this.newMainSegmentReferences.Count == 1) ? 0 : i;
                    XYZ refPtOnNewMainSegment = this.newMainSegmentReferences[refMainSegmentIndex].Value; // 该点即为距离拾取点最近的点

                    CRevCurveElement revNewMainSegment = null;
                    if (curveElementList.ContainsKey(Welvidor.RevitAPI.Element.ElemId.GetValue(this.newMainSegmentReferences[refMainSegmentIndex].Key)))
                    {
                        if (transform != null)
                        {
                            refPtOnNewMainSegment = transform.OfPoint(this.pointsOnMainSegments[firstIndex]);
                        }
                        revNewMainSegment = GetCurveElementByShortestDistance(curveElementList, refPtOnNewMainSegment);
                    }
                    else
                    {
                        MEPCurve ductNewMainSegment = Document.GetElement(this.newMainSegmentReferences[refMainSegmentIndex].Key) as MEPCurve;
                        revNewMainSegment = new CRevCurveElement(ductNewMainSegment);
                    }


                    // 获取拾取点在对应主风管上的映射, 如果是Level模式，则不进行以下的映射到管段上的
                    if (!isSelectLevel)
                    {
                        // As in the single-branch path, projection onto the segment is skipped
                        // only in levels mode.
                        IntersectionResult result = revNewMainSegment.line.Project(refPtOnNewMainSegment);

                        refPtOnNewMainSegment = result.XYZPoint;
                    }
                    Line newMainSegmentLine = revNewMainSegment.line;
                    XYZ oldNewMainSegmentEndPointOne = newMainSegmentLine.GetEndPoint(0);
                    XYZ oldNewMainSegmentEndPointTwo = newMainSegmentLine.GetEndPoint(1);
                    double oldNewMainSegmentLength = newMainSegmentLine.Length;
                    double oldStartDistanceToPointOne = refPtOnNewMainSegment.DistanceTo(oldNewMainSegmentEndPointOne);
                    double oldEndDistanceToPointOne = refPtOnNewMainSegment.DistanceTo(oldNewMainSegmentEndPointTwo);

                    //计算坐标变换,遍历至组一
                    if (transform == null && firstIndex == 0)
                    {
                        transform = BranchToolUtils.CalculateTransform(this.pointsOnMainSegments[0],
                                                                        refPtOnNewMainSegment,
                                                                        this.startConnectorsOfBranches[0],
                                                                        rotateAxis,
                                                                        directionOfMainSegments,
                                                                        this.copyBranchData.IsMirror,
                                                                        this.copyBranchData.RotateAngle);

                        //如果失败则需释放资源
                        copyBranchTransaction = new Transaction(Document, "Copy branch and set level");
                        copyBranchTransaction.Start();

                        bool containTags = false;
                        //复制当前主体首分支
                        ICollection<ElementId> copiedFirstElements = CopyElementsWithTags(allElementInAllBranches, out containTags);
                        // Matched before the transform, while the copies still overlap the
                        // originals. A null or empty result returns early, and the finally block
                        // rolls back the open copy transaction.
                        copiedFirstSegments = this.SearchFirstSegmentsInCopiedBranches(copiedFirstElements, firstElementInBranches);

                        if (copiedFirstSegments == null || copiedFirstSegments.Count == 0)
                        {
                            return;
                        }

                        // The whole union moves as one, from branch 0's main point to this group's
                        // reference point.
                        TransformElements(copiedFirstElements, 
                                          this.pointsOnMainSegments[0],
                                          refPtOnNewMainSegment,//移动到当前分支的首段的目标点
                                          this.startConnectorsOfBranches[0],
                                          rotateAxis, 
                                          directionOfMainSegments,
                                          this.copyBranchData.IsMirror, 
                                          this.copyBranchData.RotateAngle);

                        //手动移除标记图元
                        if (containTags)
                        {
                            RemoveTagsFromList(copiedFirstElements);
                        }

                        XYZ referencePointOnNewMainSegment = null;
                        //获取偏移标识高度值
                        if (offsetToNewMainSegmentReferences != null)
                        {
                            foreach (var item in offsetToNewMainSegmentReferences)
                            {
                                if (newMainSegmentReferences == item.Value)
                                {
                                    referencePointOnNewMainSegment = item.Key;
                                }
                            }
                        }


                        // Each element's level comes from its own location point Z, or from the
                        // offset height in offset modes; elements without a location point keep
                        // their level.
                        foreach (ElementId eid in copiedFirstElements)
                        {
                            Element element = Document.GetElement(eid);
                            CRevElement revElement = new CRevElement(element);
                            XYZ tempXYZ = revElement.locationPoint;
                            if (tempXYZ != null)
                            {
                                Level level = revDoc.solveLevelOfElevation(referencePointOnNewMainSegment != null ? referencePointOnNewMainSegment.Z : tempXYZ.Z);
                                if (level != null)
                                {
                                    revElement.level = level;
                                }
                            }
                        }

                        // The system check reads only the group containing branch 0, yet the
                        // result applies to the whole copied union.
                        if ((BuiltInCategory)this.category == BuiltInCategory.OST_DuctCurves &&
                            BranchToolUtils.ContainDevicesOrTerminalsInBranch(Document, elementIdsInBranches[firstIndex]))
                        {
                            //对复制的风管分支图元设置相同的系统
                            BranchToolUtils.SetSystemTypeForElements(Document, copiedFirstElements, revNewMainSegment.mepCurve.MEPSystem.GetTypeId(), this.category);

                            //设置Mc系统编码和Mc系统名称
                            BranchToolUtils.SetMCSystemCodeAndNameParameters(Document, copiedFirstElements, copiedFirstSegments[0], revNewMainSegment);
                        }
                        if ((BuiltInCategory)this.category == BuiltInCategory.OST_Conduit ||
                            (BuiltInCategory)this.category == BuiltInCategory.OST_CableTray)
                        {
                            //设置Mc系统编码和Mc系统名称
                            BranchToolUtils.SetMCSystemCodeAndNameParameters(Document, copiedFirstElements, copiedFirstSegments[0], revNewMainSegment);
                        }
                        copyBranchTransaction.Commit();
                    }

                    if (transform == null)
                    {
                        return;
                    }

                    //判断分支是否在主风管范围内
                    bool isBranchInRange = true;
                    // Later groups are not moved here; the 2D intersection of the branch with the
                    // segment only decides whether the group gets connected.
                    if (firstIndex > 0)
                    {
                        XYZ branchDirection = transform.OfVector(this.startConnectorsOfBranches[firstIndex].CoordinateSystem.BasisZ);
                        XYZ branchOriginPoint = transform.OfPoint(this.startConnectorsOfBranches[firstIndex].CoordinateSystem.Origin);

                        XYZ intersectedPoint = BranchToolUtils.CalculateIntersectedPoint_2D(revNewMainSegment.direction, 
                                                                                            refPtOnNewMainSegment,
                                                                                            branchDirection,
                                                                                            branchOriginPoint);//计算直线交点
                        if (intersectedPoint != null)
                        {
                            oldStartDistanceToPointOne = intersectedPoint.DistanceTo(oldNewMainSegmentEndPointOne);
                            oldEndDistanceToPointOne = intersectedPoint.DistanceTo(oldNewMainSegmentEndPointTwo);
                            // For example, with segment length 10, an intersection 11 from end one
                            // lies outside the segment, so the group is left unconnected.
                            if (oldStartDistanceToPointOne > oldNewMainSegmentLength)
                            {
                                isBranchInRange = false;
                            }
                            else if (oldEndDistanceToPointOne > oldNewMainSegmentLength)
                            {
                                isBranchInRange = false;
                            }
                            else
                            { 
                                isBranchInRange = true; 
                            }
                        }
                        else
                        {
                            // Parallel lines give no intersection, and such a group is not
                            // connected.
                            isBranchInRange = false;
                        }
                    }
                    else
                    {
                        isBranchInRange = true;
                    }
                        
                    if (isBranchInRange)
                    {                  
                        // copiedFirstSegments is in branch order, so indexing by branch index
                        // picks this group's first segments.
                        List<CRevCurveElement> realFirstSegments = new List<CRevCurveElement>();
                        foreach (int index in indexes)
                        {
                            CRevCurveElement copiedBranchFirstSegment = copiedFirstSegments[index];
                            realFirstSegments.Add(copiedBranchFirstSegment);
                        }

                        this.ConnectBranchToMainSegment(realFirstSegments,
                                                        revNewMainSegment, 
                                                        oldNewMainSegmentLength,
                                                        oldStartDistanceToPointOne,
                                                        oldEndDistanceToPointOne,
                                                        firstIndex,
                                                        ref curveElementList);
                    }
                }
                allElementInAllBranches.Clear();
            }
            finally
            {
                if (copyBranchTransaction != null && !copyBranchTransaction.HasEnded())
                {
                    copyBranchTransaction.RollBack();
                }
            }
        }

        /// <summary>
        /// Runs the per-group copy once for each offset height found by the search, pointing
        /// newMainSegmentReferences at that height's segments; one curve dictionary spans all
        /// heights.
        /// </summary>
        private void CopyBranchAndCreateConnectionByOffset(XYZ rotateAxis, XYZ directionOfMainSegments)
        {
            Dictionary<long, CRevCurveElement> curveElementList = new Dictionary<long, CRevCurveElement>();
            //对不同偏移值建立连接
            foreach (KeyValuePair<XYZ, IList<KeyValuePair<ElementId, XYZ>>> item in offsetToNewMainSegmentReferences)
            {
                newMainSegmentReferences = item.Value;
                CopyBranchAndCreateConnection(rotateAxis, directionOfMainSegments, curveElementList);
            }
        }

        private void CopyBranchAndCreateConnectionByOffset_HasDuplicatedElementBetweenBranches(XYZ rotateAxis, XYZ directionOfMainSegments)
        {
            // Same per-height loop for branches that share elements; the shared dictionary lets
            // later heights find pieces split by earlier ones.
            Dictionary<long, CRevCurveElement> curveElementList = new Dictionary<long, CRevCurveElement>();
            //对不同偏移值建立连接
            foreach (KeyValuePair<XYZ, IList<KeyValuePair<ElementId, XYZ>>> item in offsetToNewMainSegmentReferences)
            {
                newMainSegmentReferences = item.Value;
                CopyBranchAndCreateConnection_HasDuplicatedElementBetweenBranches(rotateAxis, directionOfMainSegments, curveElementList);
            }
        }

        /// <summary>
        /// 获取距离参考点最近的主风管
        /// </summary>
        /// <param name="curveElementList"></param>
        /// <param name="referencePointOnNewMainSegment"></param>
        /// <returns></returns>
        private CRevCurveElement GetCurveElementByShortestDistance(Dictionary<long, CRevCurveElement> curveElementList, XYZ referencePointOnNewMainSegment)
        {
            // A linear scan by distance to each piece's line; on a tie the first piece found is
            // kept, and an empty dictionary gives null.
            double MinDistance = double.MaxValue;
            CRevCurveElement tempCurveElement = null;
            foreach (var item in curveElementList.Values)
            {
                double distance = item.line.Distance(referencePointOnNewMainSegment);
                if (distance < MinDistance)
                {
                    MinDistance = distance;
                    tempCurveElement = item;
                }
            }

            if (tempCurveElement != null)
            {
                //-------------------因为原有的对象有可能已经被删除了--------------------
                tempCurveElement = new CRevCurveElement(tempCurveElement.element);
            }


            return tempCurveElement;
        }

        /// <summary>
        /// 将支路图元连接上主风管
        /// </summary>
        private void ConnectBranchToMainSegment(List<CRevCurveElement> revSegmentInBranchList,
                                                CRevCurveElement revNewMainSegment,
                                                double mainSegmentLength,
                                                double startPtDistance,
                                                double endPtDistance,
                                                int branchIndex, 
                                                ref Dictionary<long, CRevCurveElement> curveElementList)
        {
            CRevCustomTransaction trans = null;
            CRevProductElement insertedFitting = null;

            //连接复制的分支之前判断是否存在有效的分支连接点,如果没有连接点则不进行连接复制的分支
            if (revSegmentInBranchList == null || revSegmentInBranchList.Count == 0)
            {
                return;
            }

            try
            {
                // Silent mode with the default failure resolution; a failure here rolls back this
                // one connection and leaves the others in place.
                trans = new CRevCustomTransaction(new CRevDefaultFailureResolution(), this.Document, "Create connection between branches and main segments");
                trans.silentMode = true;
                trans.Start();

                //计算最大搜索距离
                DimensionData dims = revNewMainSegment.dimensions;
                // The default reach is twice the larger cross-section dimension, converted to feet
                // with feetToMM; a 400 by 250 section gives 800 before conversion.
                double maxDimension = Math.Max(dims.Width, dims.Height);
                double maxConnectingDistance = 2.0 * maxDimension / CRevConstants.feetToMM;
                double maxConnectingDistance1 = 0;

                CRevCurveElement revSegmentInCopiedBranch = revSegmentInBranchList[0];//分支的首段

                // The tap test uses the old main segment and trunk path of the group's first
                // branch, which the caller passes as branchIndex.
                bool isTapFitting = BranchToolUtils.IsTapFittingConnection(Document, oldMainSegmentIds[branchIndex], elementIdsFromBranchesToTrunks[branchIndex]);
                // One first segment means a single branch (tee, tap or elbow); two mean a cross
                // built from both.
                if (revSegmentInBranchList.Count == 1)
                {
                    //复制分支有一个连接件
                    try
                    {
                        // The tap or tee helpers may replace the reach with the space the fitting
                        // needs; if they throw, the dimension-based estimate stays.
                        if (isTapFitting)
                        {
                            revNewMainSegment.curveType.maxTapSpace(revNewMainSegment, revSegmentInCopiedBranch.dimensions, ref maxConnectingDistance, ref maxConnectingDistance1);
                        }
                        else
                        {
                            revNewMainSegment.curveType.maxTeeSpace(revNewMainSegment, revSegmentInCopiedBranch.dimensions, ref maxConnectingDistance, ref maxConnectingDistance1);
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                    {
                        //source.line.Length < 2.0 * tapFittingLength
                    }
                    catch (ERevFittingNotAvailableException)
                    {
                        //can not find a regular duct or pipe as reference for 
                    }

                    //比较支路位置跟主风管的长度
                    if (startPtDistance > (mainSegmentLength - maxConnectingDistance) ||
                        endPtDistance > (mainSegmentLength - maxConnectingDistance))
                    {
                        insertedFitting = revNewMainSegment.connectWithElbow(revSegmentInCopiedBranch);
                    }
                    else if (isTapFitting)
                    {
                        // Taps are used when the old branch met its main segment through a tap
                        // fitting.
                        insertedFitting = revNewMainSegment.connectWithTapAndRotate(revSegmentInCopiedBranch);
                    }
                    else if ((BuiltInCategory)this.category == BuiltInCategory.OST_DuctCurves)
                    {
                        insertedFitting = revNewMainSegment.createTeeBranch(revSegmentInCopiedBranch);
                    }
                    else if ((BuiltInCategory)this.category == BuiltInCategory.OST_PipeCurves)
                    {
                        // Pipes at a right angle, within a 0.1 tolerance, get a standard tee; any
                        // other angle gets a lateral tee.
                        bool needCreatePerpendicularTeeBranch = CRevGeomUtils.isPerpendicular(revNewMainSegment.direction, revSegmentInCopiedBranch.direction, 0.1);
                        if (needCreatePerpendicularTeeBranch)
                        {
                            insertedFitting = revNewMainSegment.createTeeBranch(revSegmentInCopiedBranch);
                        }
                        else
                        {
                            insertedFitting = revNewMainSegment.createLateralTeeBranch(revSegmentInCopiedBranch);
                        }
                    }
                    else if ((BuiltInCategory)this.category == BuiltInCategory.OST_Conduit ||
                             (BuiltInCategory)this.category == BuiltInCategory.OST_CableTray)
                    {
                        try
                        {
                            // Tee failures for cable trays or conduits are logged and leave the
                            // fitting null, which the warning below reports.
                            insertedFitting = revNewMainSegment.createTeeBranch(revSegmentInCopiedBranch);
                        }
                        catch (Exception)
                        {
                            MTrace.WriteLine(MTrace.Note, "Creating tee fitting failed for cable trays or conduits");
                        }
                    }
                }
                else
                {
                    //复制的支路有两个连接件
                    CRevCurveElement firstSegment = revSegmentInBranchList[0];
                    CRevCurveElement lastSegment = revSegmentInBranchList[1];
                    // Only the first two segments are used for the cross.
                    insertedFitting = revNewMainSegment.createXBranch(firstSegment, lastSegment);
                }

                // A missing fitting is reported in the warning window with the time and both
                // element ids, and only this connection is rolled back.
                if (insertedFitting == null)
                {
                    string errorMsgPerfix = DateTime.Now.ToLongTimeString() + "    ";
                    string generictErrorMsg = CRevString.localStr(66996, "Failed to create fitting connection between branch segment");
                    string elementId1 = " (" + revSegmentInCopiedBranch.Id64.ToString() + ") ";
                    string generictErrorMsgPart2 = CRevString.localStr(66998, "and main segment");
                    string elementId2 = " (" + revNewMainSegment.Id64.ToString() + ")";
                    string errorMsg = errorMsgPerfix + generictErrorMsg + elementId1 + generictErrorMsgPart2 + elementId2;
                    ShowWarningTipsWindow(errorMsg);

                    trans.RollBack();
                }
                else
                {
                    // Regenerating first makes the new fitting's connectors report their current
                    // neighbours.
                    this.Document.Regenerate();

                    //将插入风管及风管系统也纳入子类结果中
                    foreach (CRevConnector cnt in insertedFitting.endConnectors)
                    {
                        CRevElement neighborElement = cnt.neighbourElement();
                        CRevCurveElement curveElement = neighborElement as CRevCurveElement;
                        if (curveElement != null && !curveElementList.ContainsKey(curveElement.Id64))
                        {
                            if (curveElement.Id64 != revSegmentInCopiedBranch.Id64)
                            {
                                curveElementList.Add(curveElement.Id64, curveElement);
                            }
                        }
                    }

                    CRevDocument revDoc = CRevDocument.get(this.Document);
                    // Every vertical MEP curve in the dictionary gets the level at its midpoint
                    // height; for example, ends at Z 10 and 20 look up the level for 15.
                    foreach (var item in curveElementList)
                    {
                        CRevCurveElement curveElement = item.Value;
                        if (curveElement.IsMEP && curveElement.isVertical())
                        {
                            Level elementLevel = revDoc.solveLevelOfElevation((curveElement.startPoint.Z + curveElement.endPoint.Z) / 2);
                            if (elementLevel != null)
                            {
                                curveElement.level = elementLevel;
                            }
                        }
                    }

                    trans.Commit();
                }
            }
            catch (Exception)
            {
                MTrace.WriteLine(MTrace.Note, "Connecting the branch to the main segment failed");
            }
            finally
            {
                if (trans != null && !trans.HasEnded())
                {
                    trans.RollBack();
                }
            }
        }

        /// <summary>
        /// Copies all branches so that branch 0's main point lands on a picked point. Unless told
        /// not to, it first works out a sensible Z for the point. It then transforms the copies,
        /// gives them a level, and restores the saved elevation of plumbing fixtures.
        /// </summary>
        void CopyBranchesToFreePoint(XYZ rotateAxis, XYZ directionOfMainSegments, XYZ freePointCoordinate, Level refOffsetLevel, bool needCalculateFreePointZ = true)
        {
            XYZ placePosition = freePointCoordinate;
            ViewType viewType = Document.ActiveView.ViewType;
            if (needCalculateFreePointZ)
            {
                // In plan views the clicked point keeps its X and Y and takes the height of branch
                // 0's main point.
                if (viewType == ViewType.FloorPlan || viewType == ViewType.CeilingPlan)
                {
                    placePosition = new XYZ(freePointCoordinate.X, freePointCoordinate.Y, pointsOnMainSegments[0].Z);
                }
                else if (viewType == ViewType.ThreeD || viewType == ViewType.Section)
                {
                    // In 3D and section views the point is pushed along the view direction onto a
                    // plane through branch 0's main point: a horizontal plane for 3D and a plane
                    // facing the viewer for sections. If they do not meet, the raw pick is used.
                    XYZ viewDirection = Document.ActiveView.ViewDirection;
                    XYZ onPlaneFreePoint = freePointCoordinate;
                    Line reverseLine = Line.CreateUnbound(onPlaneFreePoint, viewDirection);
                    //创建垂直屏幕的三维平面
                    XYZ cutPlaneNormal = XYZ.BasisZ;
                    if (viewType == ViewType.Section)
                    {
                        cutPlaneNormal = viewDirection;
                    }
                    XYZ onCutPlaneRefPoint = pointsOnMainSegments[0];
                    Plane cutPlane = Plane.CreateByNormalAndOrigin(cutPlaneNormal, onCutPlaneRefPoint);

                    XYZ point = CRevGeomUtils.intersectLineWithPlane(reverseLine, cutPlane);
                    if (point != null)
                    {
                        placePosition = point;
                    }
                }
            }

            Transaction copyBranchTransaction = new Transaction(Document, "Copy all the branches");
            copyBranchTransaction.Start();
            CRevDocument revDoc = CRevDocument.get(this.Document);
            List<List<ElementId>> elementIdsInBranchList = new List<List<ElementId>>(elementIdsInBranches);
            // When branches share elements, they are merged into one new list so each shared
            // element is copied only once; the branches themselves stay as they were selected.
            if (hasDuplicatedElementBetweenBranches)
            {
                elementIdsInBranchList.Clear();
                foreach (var item in elementIdsInBranches)
                {
                    if (elementIdsInBranchList.Count == 0)
                    {
                        elementIdsInBranchList.Add(new List<ElementId>(item));
                    }
                    else
                    {
                        elementIdsInBranchList[0].AddRange(item.Except(elementIdsInBranchList[0]).ToList());
                    }
                }
            }
            foreach (var item in elementIdsInBranchList)
            {
                bool containTags = false;
                //复制图元(添加标记图元)
                ICollection<ElementId> copiedElementIdList = CopyElementsWithTags(item, out containTags);
                // Plumbing fixtures that have an elevation parameter are held out of the move,
                // mirror and rotate. After the level is set, their saved elevation in feet is
                // written back.
                Dictionary<CRevElement, double> placingFireDic = new Dictionary<CRevElement, double>();
                // Iterates over a snapshot, so removing ids from copiedElementIdList inside the
                // loop is allowed.
                foreach (var eid in copiedElementIdList.ToList())
                {
                    Element elem = Document.GetElement(eid);
                    CRevElement revElem = new CRevElement(elem);
                    FamilyInstance fi = revElem.famInstance;
                    if (fi != null)
                    {
                        BuiltInCategory buildinCategory = (BuiltInCategory)Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(fi.Category.Id);
                        if (buildinCategory == BuiltInCategory.OST_PlumbingFixtures)
                        {
                            double value = 0;
                            if (revElem.Parameters.tryGetValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, out value, UnitTypeId.Feet))
                            {
                                placingFireDic.Add(revElem, value);
                                copiedElementIdList.Remove(eid);
                            }
                        }
                    }
                }
                TransformElements(copiedElementIdList,
                                  this.pointsOnMainSegments[0],
                                  placePosition,
                                  this.startConnectorsOfBranches[0],
                                  rotateAxis,
                                  directionOfMainSegments,
                                  this.copyBranchData.IsMirror,
                                  this.copyBranchData.RotateAngle);

                foreach (var entry in placingFireDic)
                {
                    copiedElementIdList.Add(entry.Key.ElemID);
                }
                // The level passed in wins; otherwise it comes from the end Z of the first MEP
                // curve among the copies, and with neither, levels are left as copied.
                if (copiedElementIdList.Count > 0)
                {
                    // 设置标高; 当选择点为空或者层模式时, 应当将复制的分支设置为当前平面所在的楼层
                    Level level = refOffsetLevel;
                    if (level == null)
                    {
                        foreach (ElementId id in copiedElementIdList)
                        {
                            Element element = Document.GetElement(id);
                            if (element != null && element is MEPCurve)
                            {
                                CRevCurveElement revCurve = new CRevCurveElement((element as MEPCurve));
                                level = revDoc.solveLevelOfElevation(revCurve.endPoint.Z);
                                break;
                            }
                        }
                    }
                    if (level != null)
                    {
                        BranchToolUtils.SetLevelForElements(Document, copiedElementIdList, level);
                    }
                }
                //判断是否是水暖消防设置偏移
                foreach (var entry in placingFireDic)
                {
                    CRevElement copiedElement = entry.Key;
                    copiedElement.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, entry.Value, UnitTypeId.Feet);
                }
            }
            // A single transaction covers all branches placed at this point.
            copyBranchTransaction.Commit();
        }


        /// <summary>
        /// Places a set of copies at each free point returned by the offset search, choosing the
        /// level each set should get.
        /// </summary>
        void CopyBranchesToFreePointByOffsetValues(XYZ rotateAxis, XYZ directionOfMainSegments, List<XYZ> offsetCoordinateByLevels)
        {
            CRevDocument revDoc = CRevDocument.get(this.Document);
            foreach (KeyValuePair<XYZ, XYZ> item in freePointsByOffsetValues)
            {
                XYZ freePoint = item.Key;
                double minDistance = double.MaxValue;
                XYZ nearestRef = null;
                // Outside levels mode the nearest height point wins by 3D distance. For example,
                // from (5,5,9), the point (0,0,10) at about 7.1 beats (0,0,0) at about 11.4.
                if (!isSelectLevel)
                {
                    //以自由点最近的一组高度值移动
                    foreach (XYZ offsetRef in offsetCoordinateByLevels)
                    {
                        double distance = offsetRef.DistanceTo(item.Key);
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            nearestRef = offsetRef;
                        }
                    }
                }
                else
                {
                    // In levels mode the paired point stored with the free point supplies the
                    // height.
                    nearestRef = item.Value;
                }

                Level level = null;
                if(nearestRef != null)
                {
                    level = revDoc.solveLevelOfElevation(nearestRef.Z);
                }
                // The point is used as given, with no view-based Z adjustment, because the search
                // already set its height.
                CopyBranchesToFreePoint(rotateAxis, directionOfMainSegments, freePoint, level, false);
            }
        }

        private CRevCurveElement SearchFirstSegmentInCopiedBranch(ICollection<ElementId> copiedBranch, ElementId firstSegmentIdInBranch)
        {
            // Returns null when the branch's first element is not an MEP curve. Otherwise it
            // returns the first copy whose ends each lie within 5 (converted with feetToMM) of the
            // original's ends and whose direction and dimensions match.
            MEPCurve mepCurve = Document.GetElement(firstSegmentIdInBranch) as MEPCurve;
            if (mepCurve == null)
            {
                return null;
            }

            CRevCurveElement firstSegmentInBranch = new CRevCurveElement(mepCurve);

            foreach (ElementId eid in copiedBranch)
            {
                MEPCurve curve = Document.GetElement(eid) as MEPCurve;
                if (curve != null)
                {
                    CRevCurveElement revCurveElemnt = new CRevCurveElement(curve);
                    //比较风管两端的坐标
                    
                    if (revCurveElemnt.startPoint.DistanceTo(firstSegmentInBranch.startPoint) < 5.0 / CRevConstants.feetToMM &&
                        revCurveElemnt.endPoint.DistanceTo(firstSegmentInBranch.endPoint) < 5.0 / CRevConstants.feetToMM &&
                        revCurveElemnt.direction.IsAlmostEqualTo(firstSegmentInBranch.direction) &&
                        revCurveElemnt.dimensions.Equals(firstSegmentInBranch.dimensions))
                    {
                        return revCurveElemnt;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// All or nothing: returns one match per first segment id, in the same order, or null if
        /// any id is not an MEP curve or has no match within the 0.01 tolerance.
        /// </summary>
        private List<CRevCurveElement> SearchFirstSegmentsInCopiedBranches(ICollection<ElementId> copiedBranch, List<ElementId> allFirstSegmentIds)
        {
            List<CRevCurveElement> firstSegmentsInBranch = new List<CRevCurveElement>();

            foreach (ElementId id in allFirstSegmentIds)
            {
                MEPCurve mepCurve = Document.GetElement(id) as MEPCurve;
                if (mepCurve == null)
                {
                    return null;
                }
                CRevCurveElement firstSegmentInBranch = new CRevCurveElement(mepCurve);
                foreach (ElementId eid in copiedBranch)
                {
                    MEPCurve curve = Document.GetElement(eid) as MEPCurve;
                    if (curve != null)
                    {
                        CRevCurveElement revCurveElemnt = new CRevCurveElement(curve);
                        //比较风管两端的坐标
                        if (revCurveElemnt.startPoint.DistanceTo(firstSegmentInBranch.startPoint) < 0.01 / CRevConstants.feetToMM &&
                            revCurveElemnt.endPoint.DistanceTo(firstSegmentInBranch.endPoint) < 0.01 / CRevConstants.feetToMM &&
                            revCurveElemnt.direction.IsAlmostEqualTo(firstSegmentInBranch.direction) &&
                            revCurveElemnt.dimensions.Equals(firstSegmentInBranch.dimensions))
                        {
                            firstSegmentsInBranch.Add(revCurveElemnt);
                            break;
                        }
                    }
                }
            }

            if (firstSegmentsInBranch.Count == allFirstSegmentIds.Count)
            {
                return firstSegmentsInBranch;
            }

            return null;
        }

        #region UI
        private void ShowToolBar()
        {
            // Owned by the Revit main window so it stays with Revit, and placed at the top-left
            // corner of the active view's window.
            this.toolWindow = new GUI.Views.ToolWindow(MCREVInteropModule.activeAddIn.WindowHandle);//设置工具栏父亲为revit进行绑定

            Rect rect = CRevView.activeView(this.Document).uiView(this.UiDocument).GetWindowRectangle();
            this.toolWindow.Top = rect.Top;
            this.toolWindow.Left = rect.Left;

            string str = CRevString.localStr(60554, "Invalid format");
            // A fresh options object on every show, so settings from an earlier run do not carry
            // over.
            this.copyBranchData = new ViewModels.CopyBranchData(0.0, false, true, false, false, false, false);
            this.toolBarVm = new ViewModels.CRevToolBarCopyBranchVM(CRevString.localStr(49518, "Tools"), str, copyBranchData);

            // Accurate positioning is offered only in plan, section, elevation and ceiling plan
            // views.
            if (Document.ActiveView.ViewType == ViewType.FloorPlan
                || Document.ActiveView.ViewType == ViewType.Section
                || Document.ActiveView.ViewType == ViewType.Elevation
                || Document.ActiveView.ViewType == ViewType.CeilingPlan)
            {
                toolBarVm.IsAccuratePositionEnable = true;
            }

            RelayCommand onCloseBtnClick = new RelayCommand(OnUserClose);
            this.toolBarVm.CloseButton = new ViewModels.CRevToolBarButtonVM(-1, onCloseBtnClick);

            RelayCommand onClickHelpBtnCommand = new RelayCommand(OnClickHelpButton);
            this.toolBarVm.HelpButton = new ViewModels.CRevToolBarButtonVM(-2, onClickHelpBtnCommand);

            //自由点放置
            this.toolBarVm.AccuratePositionCheckBoxChangedCommand = new RelayCommand(OnAccuratePosition);
            this.toolBarVm.FreePointCheckBoxChangedCommand = new RelayCommand(OnFreePoint);
            this.toolBarVm.SelectLevelsChangedCommand = new RelayCommand(OnSelectLevels);
            this.toolBarVm.SelectViewsChangedCommand = new RelayCommand(OnSelectViews);


            // Shown modeless, so the user can pick in the model while the toolbar stays open.
            WindowManager.Instance.ShowModelessWindow(this.toolWindow, this.toolBarVm);
        }

        private void HideToolBar()
        {
            // The toolbar and help window close together; the warning window is left to its own
            // Closed handler.
            if (this.toolWindow != null)
            {
                this.toolWindow.Close();
                this.toolWindow.DataContext = null;
                this.toolWindow = null;
                this.toolBarVm = null;
            }

            if (this.introductionDialogForBranchTools != null)
            {
                this.introductionDialogForBranchTools.Close();
                this.introductionDialogForBranchTools = null;
                this.introductionDialogVM = null;
            }
        }

        private void OnUserClose(object param)
        {
            // Sends Escape twice. With no toolbar flag changed, the resulting cancel reaches Do's
            // outer catch, and the command ends, with its finally block closing the toolbar.
            CRevUtil.sendEscToRevit();
            CRevUtil.sendEscToRevit();
        }

        private void OnClickHelpButton(object param)
        {
            // Only one help window at a time; its Closed handler clears the fields, so a later
            // click can open it again.
            if (this.introductionDialogForBranchTools == null)
            {
                this.introductionDialogForBranchTools = new BranchToolsHelpWindow(this);
                this.introductionDialogForBranchTools.Closed += OnIntroductionDialogClosed;
                this.introductionDialogVM = new ModelessWindowVM();
                //需要给内建的管道啥的部分进行父子关系绑定，在相同层级出现(否则其退出找不到)
                WindowManager.Instance.OwnerHandle = MCREVInteropModule.activeAddIn.WindowHandle;
                WindowManager.Instance.ShowModelessWindow(this.introductionDialogForBranchTools, this.introductionDialogVM);

                CRevUtil.setFocusToRevit();
            }
        }

        //引外部xaml的窗口都要进行新建窗口文件
        private void ShowWarningTipsWindow(string warningTips)
        {
            // The window is created once, in the bottom-right corner of the active view; later
            // messages are appended to the same list.
            if (this.warningTipsWindow == null)
            {
                this.warningTipsWindow = new BranchToolsWarningTipsWindow(this);
                Rect rect = CRevView.activeView(this.Document).uiView(this.UiDocument).GetWindowRectangle();
                this.warningTipsWindow.Top = rect.Bottom - this.warningTipsWindow.Height;
                this.warningTipsWindow.Left = rect.Right - this.warningTipsWindow.Width;

                this.warningTipsWindow.Closed += OnWarningTipsWindowClosed;
                this.warningTipsVM = new ViewModels.CRevBranchToolsWarningTipsVM();
                //需要给内建的管道啥的部分进行父子关系绑定，在相同层级出现(否则其退出找不到)
                WindowManager.Instance.OwnerHandle = MCREVInteropModule.activeAddIn.WindowHandle;
                WindowManager.Instance.ShowModelessWindow(this.warningTipsWindow, this.warningTipsVM);
            }

            if (this.warningTipsVM != null)
            {
                this.warningTipsVM.AddNewWarningMessage(warningTips);
            }

            CRevUtil.setFocusToRevit();
        }

        private void OnAccuratePosition(object param)
        {
            // Accurate positioning without free point removes the preview shape; any other
            // combination rebuilds it. The Escape then cancels the pending pick, and Do's loop
            // restarts in the new mode.
            this.toolBarVm.CopyBranchData.IsAccuratePosition = this.toolBarVm.IsAccuratePosition;
            if (this.toolBarVm.IsAccuratePosition && !this.toolBarVm.IsFreePoint)
            {
                this.transformCopiedBranchesByHook.DeleteTemporaryDirectShape();
            }
            else
            {
                this.transformCopiedBranchesByHook.InitTemporaryDirectShape();
            }
            CRevUtil.sendEscToRevit();
        }

        private void OnFreePoint(object param)
        {
            // The Escape cancels the pending pick; because the free point flag differs from the
            // captured value, Do's loop retries instead of ending.
            this.toolBarVm.CopyBranchData.IsFreePoint = this.toolBarVm.IsFreePoint;

           CRevUtil.sendEscToRevit();

            // Free point and accurate positioning exclude each other in the view types that allow
            // accurate positioning.
            if (Document.ActiveView.ViewType == ViewType.FloorPlan
                || Document.ActiveView.ViewType == ViewType.Section
                || Document.ActiveView.ViewType == ViewType.Elevation
                || Document.ActiveView.ViewType == ViewType.CeilingPlan)
            {
                if (this.toolBarVm.IsFreePoint)
                {
                    this.toolBarVm.IsAccuratePositionEnable = false;
                }
                else
                {
                    this.toolBarVm.IsAccuratePositionEnable = true;
                }
            }
        }
        private void OnSelectLevels(object param)
        {
            // The keyboard handler is detached while the modal dialog is open, so keys typed in
            // the dialog do not reach the preview, and it is reattached afterwards.
            this.pickMainSegmentHook.KeyPressDownMC -= transformCopiedBranchesByHook.KeyboardEventHandler;
            BranchCopyToLevelWindow levelWindow = new BranchCopyToLevelWindow();
            ViewModels.CRevBranchCopyToLevelVM viewModel = new ViewModels.CRevBranchCopyToLevelVM(GetAllLevels());

            bool result = WindowManager.Instance.ShowWindow(levelWindow,
                                                            this.CreateDefaultWindowConfiguration(viewModel));
            // The previous selection is cleared even when the dialog is cancelled.
            toolBarVm.SelectedLevelViews.Clear();
            this.pickMainSegmentHook.KeyPressDownMC += transformCopiedBranchesByHook.KeyboardEventHandler;

            if (result)
            {
                // Setting the flag and then sending Escape makes Do's pick loop run the levels
                // branch; copying to levels always works in copy mode.
                this.toolBarVm.IsSelectLevels = true;
                this.toolBarVm.CopyBranchData.IsSelectLevels = this.toolBarVm.IsSelectLevels;
                if (!copyBranchData.IsCopy)
                {
                    copyBranchData.IsCopy = !copyBranchData.IsCopy;
                }
                toolBarVm.SelectedLevelViews = viewModel.Levels.Where(item => item.IsSelected).ToList();
                CRevUtil.sendEscToRevit();// 会自动退出所以需要反复调用
            }
        }



        private void OnSelectViews(object param)
        {
            // Same pattern as the levels dialog, offering floor plan views and their view types
            // instead.
            this.pickMainSegmentHook.KeyPressDownMC -= transformCopiedBranchesByHook.KeyboardEventHandler;
            BranchCopyToViewWindow viewWindow = new BranchCopyToViewWindow();
            ViewModels.CRevBranchCopyToViewVM viewModel = new ViewModels.CRevBranchCopyToViewVM(GetAllFloorPlanViews(), GetAllFloorPlanViewFamilyType());

            bool result = WindowManager.Instance.ShowWindow(viewWindow,
                                                            this.CreateDefaultWindowConfiguration(viewModel));
            toolBarVm.SelectedLevelViews.Clear();
            this.pickMainSegmentHook.KeyPressDownMC += transformCopiedBranchesByHook.KeyboardEventHandler;

            if (result)
            {
                this.toolBarVm.IsSelectViews = true;
                this.toolBarVm.CopyBranchData.IsSelectViews = this.toolBarVm.IsSelectViews;
                if (!copyBranchData.IsCopy)
                {
                    copyBranchData.IsCopy = !copyBranchData.IsCopy;
                }
                toolBarVm.SelectedLevelViews = viewModel.ShowViews.Where(item => item.IsSelected).ToList();
                CRevUtil.sendEscToRevit();// 会自动退出所以需要反复调用
            }
        }

        private List<SimpleItemVM> GetAllLevels()
        {
            // Lists every level in the project with its name and id value, sorted highest first.
            CRevDocument revDoc = CRevDocument.get(Document);//当前平面的Level列表
            List<Level> allLevels = revDoc.allLevels;
            List<SimpleItemVM> levelList = new List<SimpleItemVM>();

            foreach (Level level in allLevels)
            {
                SimpleItemVM levelItem = new SimpleItemVM(level.Name, Welvidor.RevitAPI.Element.ElemId.GetValue(level.Id));
                levelItem.Model = level;
                levelList.Add(levelItem);
            }
            levelList.Sort(new Comparison<SimpleItemVM>(OrderByProjectElevation));
            return levelList;
        }

        private int OrderByProjectElevation(SimpleItemVM item1, SimpleItemVM item2)
        {
            Level l1 = item1.Model as Level;
            Level l2 = item2.Model as Level;
            if (l1 == null || l2 == null)
                return 0;

            // Sorts by descending elevation. The difference is truncated to an int, so levels less
            // than one foot apart compare as equal; for example, 10.6 against 10.0 gives 0.
            return (int)(l2.ProjectElevation - l1.ProjectElevation);
        }

        private int OrderByViewProjectElevation(SimpleItemVM item1, SimpleItemVM item2)
        {
            ViewPlan v1 = item1.Model as ViewPlan;
            ViewPlan v2 = item2.Model as ViewPlan;
            if (v1 == null || v2 == null)
            {
                return 0;
            }

            // Uses the elevation of each plan's associated level, highest first; items without a
            // plan model or level compare as equal.
            Level l1 = v1.GenLevel;
            Level l2 = v2.GenLevel;
            if (l1 == null || l2 == null)
            {
                return 0;
            }

            return (int)(l2.ProjectElevation - l1.ProjectElevation);
        }

        private List<SimpleItemVM> GetAllFloorPlanViews()
        {
            IList<Element> elements = CElementIter.findElements(Document, typeof(ViewPlan));
            List<SimpleItemVM> levelList = new List<SimpleItemVM>();

            foreach (Element element in elements)
            {
                ViewPlan viewPlan = element as ViewPlan;
                // Keeps non-template plans that are not dependent views (their primary view id is
                // invalid) and whose view type belongs to the floor plan family.
                if (!viewPlan.IsTemplate)
                {
                    ElementId hostViewId = viewPlan.GetPrimaryViewId();
                    if (hostViewId == null || hostViewId == ElementId.InvalidElementId)
                    {
                        Parameter parameter = element.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM);
                        if (parameter != null)
                        {
                            ViewFamilyType viewFamilyType = this.Document.GetElement(parameter.AsElementId()) as ViewFamilyType;
                            if (viewFamilyType.ViewFamily == ViewFamily.FloorPlan)
                            {
                                SimpleItemVM viewItem = new SimpleItemVM(viewPlan.Name, viewFamilyType.Id.IntegerValue.ToString(), Welvidor.RevitAPI.Element.ElemId.GetValue(viewPlan.Id));
                                levelList.Add(viewItem);
                            }
                        }
                    }
                }
            }

            levelList.Sort(new Comparison<SimpleItemVM>(OrderByViewProjectElevation));
            return levelList;
        }

        private List<SimpleItemVM> GetAllFloorPlanViewFamilyType()
        {
            IList<Element> elements = CElementIter.findElements(Document, typeof(ViewFamilyType));
            List<SimpleItemVM> levelList = new List<SimpleItemVM>();

            foreach (Element element in elements)
            {
                ViewFamilyType viewFamilyType = element as ViewFamilyType;
                // Every view type in the floor plan family, unsorted.
                if (viewFamilyType.ViewFamily == ViewFamily.FloorPlan)
                {
                    SimpleItemVM typeItem = new SimpleItemVM(viewFamilyType.Name, Welvidor.RevitAPI.Element.ElemId.GetValue(viewFamilyType.Id));
                    levelList.Add(typeItem);
                }
            }

            return levelList;

        }

        private void OnIntroductionDialogClosed(object sender, EventArgs e)
        {
            if (this.introductionDialogForBranchTools != null)
            {
                // Unsubscribes first, so the Close call below cannot re-enter this handler.
                this.introductionDialogForBranchTools.Closed -= OnIntroductionDialogClosed;
                this.introductionDialogForBranchTools.Close();
                this.introductionDialogForBranchTools.DataContext = null;
                this.introductionDialogForBranchTools = null;
                this.introductionDialogVM = null;
            }
        }

        private void OnWarningTipsWindowClosed(object sender, EventArgs e)
        {
            if (this.warningTipsWindow != null)
            {
                // Same teardown for the warning window; the next warning creates a new window.
                this.warningTipsWindow.Closed -= OnWarningTipsWindowClosed;
                this.warningTipsWindow.Close();
                this.warningTipsWindow.DataContext = null;
                this.warningTipsWindow = null;
                this.warningTipsVM = null;
            }
        }
        /// <summary>
        /// 为当前视图创建草图平面
        /// </summary>
        private void CreateSketchPlane()
        {
            using (Transaction transaction = new Transaction(this.Document, CRevString.localStr(66988, "Create sketch plane for current view")))
            {
                try
                {
                    // Runs in its own transaction; a failure is logged and rolled back, and Do
                    // then reports the missing work plane.
                    transaction.Start();
                    Document.ActiveView.CreateSketchPlane();
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    MTrace.WriteLine(MTrace.Note, "Creating SketchPlane failed");
                }
                finally
                {
                    if (transaction != null && transaction.HasStarted() && !transaction.HasEnded())
                    {
                        transaction.RollBack();
                    }
                }
            }
        }

        private ICollection<ElementId> CopyElementsWithTags(ICollection<ElementId> elementsToCopy, out bool containTags)
        {
            // The tags of the copied hosts are added to the copy set, so the copied tags point at
            // the copied hosts.
            if (documentTagContainer == null)
            {
                documentTagContainer = new DocumentTagContainer(this.Document);
            }
            
            // get dependent tags to master elements
            List<ElementId> tagsListToCopy = documentTagContainer.CollectTagsForHostElements(elementsToCopy);
            containTags = false;
            List<ElementId> elementsInIterativeIdsList = new List<ElementId>();
            elementsInIterativeIdsList.AddRange(elementsToCopy);
            if (tagsListToCopy.Count > 0)
            {
                containTags = true;
                elementsInIterativeIdsList.AddRange(tagsListToCopy);
            }

            // A zero translation leaves the copies exactly on top of the originals, which the
            // first-segment search relies on.
            ICollection<ElementId> copiedElementIdList = ElementTransformUtils.CopyElements(Document, elementsInIterativeIdsList, XYZ.Zero);
            return copiedElementIdList;
        }

        /// <summary>
        /// 变换图元(移动、镜像、旋转)
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="startPosition">移动起点</param>
        /// <param name="endPosition">移动终点</param>
        /// <param name="referenceConnector">镜像参考连接件</param>
        /// <param name="rotateAxis"></param>
        /// <param name="directionOfMainSegments"></param>
        /// <param name="isMirror">isMirror</param>
        /// <param name="rotateAngle_Degree">旋转角度</param>
        void TransformElements(ICollection<ElementId> elements,
                               XYZ startPosition,
                               XYZ endPosition, 
                               Connector referenceConnector,
                               XYZ rotateAxis, 
                               XYZ directionOfMainSegments,
                               bool isMirror,
                               double rotateAngle_Degree)
        {
            //第一步：移动复制件至主风管可连接的位置:XYZ
            XYZ translation = endPosition - startPosition;//计算出位移时需要的参数XYZ，有原始坐标和目标坐标
            // The move comes first, so the mirror plane and the rotation line can both pass
            // through endPosition.
            ElementTransformUtils.MoveElements(Document, elements, translation);

            //第二步：镜像
            if (isMirror)
            {
                //创建镜中用到的平面
                Plane plane = null;
                // When the axis is parallel to the main direction (within 0.1), the mirror plane
                // faces along the connector's Z basis; otherwise the plane normal is the main
                // direction crossed with the axis.
                if (CRevGeomUtils.isParallel(rotateAxis, directionOfMainSegments, 0.1))
                {
                    plane = Plane.CreateByNormalAndOrigin(referenceConnector.CoordinateSystem.BasisZ, endPosition);
                }
                else
                {
                    XYZ normal = directionOfMainSegments.CrossProduct(rotateAxis);
                    normal = normal.Normalize();

                    // A normal at right angles to the connector's Z basis falls back to the
                    // connector-based plane.
                    if (CRevGeomUtils.isPerpendicular(normal, referenceConnector.CoordinateSystem.BasisZ, 0.1))
                    {
                        plane = Plane.CreateByNormalAndOrigin(referenceConnector.CoordinateSystem.BasisZ, endPosition);
                    }
                    else
                    {
                        plane = Plane.CreateByNormalAndOrigin(normal, endPosition);
                    }
                }
                // The final false asks Revit not to keep the unmirrored set, so the copies are
                // flipped in place.
                ElementTransformUtils.MirrorElements(Document, elements, plane, false);
            }

            //第三步：绕着主风管旋转一定的角度
            if (Math.Abs(rotateAngle_Degree) >= 0.01)
            {
                Line rotateLine = Line.CreateUnbound(endPosition, rotateAxis);
                ElementTransformUtils.RotateElements(Document, elements, rotateLine, rotateAngle_Degree / 180.0 * Math.PI);
            }
        }

        void RemoveTagsFromList(ICollection<ElementId> copiedElementIdList)
        {
            // Only IndependentTag elements are removed from the list; the tags themselves remain
            // in the model.
            List<ElementId> tagId = new List<ElementId>();
            foreach(ElementId eId in copiedElementIdList)
            {
                Element elem = Document.GetElement(eId);
                if(elem is IndependentTag)
                {
                    tagId.Add(eId);
                }
            }

            //移除复制过来的标签
            foreach(ElementId eId in tagId)
            {
                copiedElementIdList.Remove(eId);
            }
        }
        #endregion

        #region XYZ比较器
        /// <summary>
        /// Tolerance-based equality for points, optionally ignoring Z.
        /// </summary>
        public class XYZEqualityComparer : IEqualityComparer<XYZ>
        {
            private bool _ignoreZ;
            /// <summary>
            /// Default tolerance is 5 converted with feetToMM, used by the parameterless
            /// constructor.
            /// </summary>
            private double _dEps = 5.0 / CRevConstants.feetToMM;//默认5mm精度为判断可选的主风管
            public XYZEqualityComparer()
            { }

            /// <summary>
            /// Resolves only when at least one argument is given, because a call with no arguments
            /// binds to the parameterless constructor.
            /// </summary>
            public XYZEqualityComparer(double tolerance_mm = 5.0, bool ignoreZ = false)
            {
                this._dEps = tolerance_mm / CRevConstants.feetToMM; _ignoreZ = ignoreZ;
            }

            public bool Equals(XYZ x, XYZ y)
            {
                if (_ignoreZ)
                {
                    // Copies y's Z into x, so only the horizontal distance counts.
                    x = new XYZ(x.X, x.Y, y.Z);
                }
                double value = x.DistanceTo(y);
                // The small extra margin lets points lying exactly at the tolerance count as
                // equal.
                if (value < _dEps + 0.0001)//稍微小误差
                {
                    return true;
                }
                return false;
            }
            public int GetHashCode(XYZ obj)
            {
                if (obj == null)
                    return 0;
                // Every non-null point hashes to the same bucket, so hashed collections fall back
                // to Equals and its tolerance.
                return 1;
            }
        }
        #endregion
    }
}
