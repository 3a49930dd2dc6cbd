/*
 * Arrays copies of an existing support along a pipe using values from a modeless array dialog. The
 * user picks a support, then keeps picking pipes until one turns out to be related to the selected
 * supports, or until the dialog closes or a pick is cancelled. The support's position and the
 * picked point are both projected onto that pipe, and their order along the first axis that
 * differs sets the sign of the dialog's offset. SHEditLogic then computes the target positions,
 * and the support is copied to each one behind a progress form. The new ids are gathered for
 * getArraySHIds. init should be called beforehand to supply the owner window handle.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;
using ZalveZo;
using BrabeRex;
using AlveVia;
using System;
using System.Text;

namespace AldaZa
{
    public class SHArrayCommand : SHBaseCommand
    {
        /// <summary>
        /// Set only by init. If init is never called, it keeps the IntPtr default of zero and that
        /// value is passed to showUI.
        /// </summary>
        private IntPtr m_hwnd;
        /// <summary>
        /// Cleared at the start of each run, so it holds only the copies made by the latest run.
        /// getArraySHIds returns this same list object.
        /// </summary>
        private List<string> m_arraySHIds;

        public SHArrayCommand()
            : base()
        {
            m_arraySHIds = new List<string>();
        }

        public void init(IntPtr hwnd)
        {
            m_hwnd = hwnd;
        }


        [return: MarshalAs(UnmanagedType.U1)]
        public override bool execute()
        {
            SHTelemetrySettings.sLaunchCommand = true;

            ArraySHVM vm = null;
            bool ok = false;
            setRevitUICulture();

            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            try
            {
                UserOperationManager.BeginOperation();
                m_arraySHIds.Clear();
                // When arraying is not available, the operation is cleaned up and control jumps to
                // the shared exit with ok still false.
                if (!SHEditLogic.checkArraySHIsAvailable())
                {
                    UserOperationManager.CleanUp();
                    goto endremark1;
                }
                var shInteraction = SHInteractionManager.GetInstance().SHInteraction;
                vm = ArraySHVM.getInstance();
                // The dialog is modeless, so it stays open while the picks below run, and its
                // visibility is checked to detect that the user closed it.
                vm.showUI(m_hwnd);
                double dlgWidth = 0.0, dlgHeight = 0.0;
                if (shInteraction.GetModelessWindowPos(ref dlgWidth, ref dlgHeight))
                {
                    vm.adjustUIPos(dlgWidth, dlgHeight);
                }

                var resourceManager = SHCommonSettings.SHResourceManager;

                SHInstance selSHInstance = null;
                Point3D ptInsert = new Point3D(0.0, 0.0, 0.0);
                List<SHInstance> selIds = null;
                var pipeTmpDir = new Vector3D(0, 0, 0);
                // Fills the picked support, its insertion point and the list of selected supports.
                // That list is scanned later for relationships with pipes.
                bool selSHFlag = shInteraction.pickSH(ref selSHInstance, ref ptInsert, false, ref selIds);

                // A cancelled pick and a dialog closed during the pick both end the command here.
                // The dialog is closed and the culture restored, but the operation is only cleaned
                // up, not ended.
                if (!selSHFlag || !vm.isUIVisible())
                {
                    UserOperationManager.CleanUp();
                    if (null != vm)
                    {
                        vm.closeUI();
                    }
                    restoreRevitUICulture();

                    return false;
                }

                MEPModelData selPipeData = null;
                Point3D selPt1 = new Point3D();
                var pipeStartPt = new Point3D();
                var pipeEndPt = new Point3D();
                bool selPipeISRelated = false;

                // cannot make the SHArrayVM window top so cannot delete while, don't know why?
                while (true)
                {
                    // The loop ends in three cases: the dialog is closed, a pipe pick is
                    // cancelled, or the picked pipe is related to a selected support. An unrelated
                    // pipe leads to another pick.
                    if (!vm.isUIVisible())
                    {
                        break;
                    }

                    selPipeData = null;
                    if (!shInteraction.pickPipe(ref selPipeData, ref selPt1, resourceManager.GetString("INTERACTION_PickArrayDir")))
                    {
                        break;
                    }
                    // A pick within 0.01 of the insertion point on every axis gives no direction,
                    // so it is ignored. For example, (1.005, 2, 3) against (1, 2, 3) asks for
                    // another pick.
                    if (Math.Abs(selPt1.X - ptInsert.X) < 0.01 &&
                        Math.Abs(selPt1.Y - ptInsert.Y) < 0.01 &&
                        Math.Abs(selPt1.Z - ptInsert.Z) < 0.01)
                    {
                        continue;
                    }

                    pipeStartPt = selPipeData.StartPoint;
                    pipeEndPt = selPipeData.EndPoint;

                    var startPt = new Point3D();
                    var endPt = new Point3D();
                    // Writes the pipe's direction into pipeTmpDir, which is later passed by ref to
                    // every copy call.
                    selPipeData.GetInternalNormal(ref pipeTmpDir, ref startPt, ref endPt);

                    var shRelations = new List<SHRelationShipWithMEP>();
                    // Gathers the distinct relationships of all selected supports, skipping null
                    // entries. Duplicates are detected by List.Contains, that is, by the
                    // relationship type's equality.
                    foreach (var curSH in selIds)
                    {
                        if (curSH == null)
                        {
                            continue;
                        }
                        var shInstanceIds = curSH.InstanceData.getRelationshipWithMep();
                        foreach (var shInstanceId in shInstanceIds)
                        {
                            if (!shRelations.Contains(shInstanceId))
                            {
                                shRelations.Add(shInstanceId);
                            }
                        }
                    }
                    // The pipe counts as related when any relationship's MEPModelId equals the
                    // picked pipe's Id.
                    foreach (var shrelation in shRelations)
                    {
                        var pipeId = shrelation.MEPModelId;
                        var linkPipeId = shrelation.LinkInstanceID;
                        // pipe id maybe is the same
                        if (selPipeData.Id == pipeId)
                        {
                            selPipeISRelated = true;
                            break;
                        }
                    }
                    if (selPipeISRelated)
                    {
                        break;
                    }
                }

                // Reached with a related pipe only while the dialog is still open. Any other
                // outcome goes to the else branch, which cleans up and leaves ok false.
                if (vm.isUIVisible() && selPipeISRelated)
                {
                    // let seleSHInstance same with selPt1
                    var selPoint = SHEditLogic.GetClosePoint(pipeStartPt, pipeEndPt, selPt1);
                    // Projecting both points onto the pipe's line lets them be compared in one
                    // dimension.
                    var curSHPoint = SHEditLogic.GetClosePoint(pipeStartPt, pipeEndPt, ptInsert);
                    bool sign = true; //determine the number will be positive
                    double ptSelX = selPoint.X;
                    double ptSelY = selPoint.Y;
                    double ptSelZ = selPoint.Z;
                    double ptInstanceX = curSHPoint.X;
                    double ptInstanceY = curSHPoint.Y;
                    double ptInstanceZ = curSHPoint.Z;
                    // The sign is decided by the first axis, in the order X, Y, Z, whose projected
                    // coordinates differ by more than 0.01. For example, an instance at X = 5 and
                    // a pick at X = 2 give sign false, so the offset becomes -|ArrayOffset|. If no
                    // axis differs by more than 0.01, the sign stays positive.
                    if (Math.Abs(ptSelX - ptInstanceX) > 0.01)
                    {
                        if (ptInstanceX > ptSelX)
                        {
                            sign = false;
                        }

                    }
                    else if (Math.Abs(ptSelY - ptInstanceY) > 0.01)
                    {
                        if (ptInstanceY > ptSelY)
                        {
                            sign = false;
                        }
                    }
                    else if (Math.Abs(ptSelZ - ptInstanceZ) > 0.01)
                    {
                        if (ptInstanceZ > ptSelZ)
                        {
                            sign = false;
                        }
                    }

                    double offset = vm.ArrayOffset;
                    if (sign)
                    {
                        offset = Math.Abs(vm.ArrayOffset);
                    }
                    else
                    {
                        offset = -Math.Abs(vm.ArrayOffset);
                    }



                    // Both checks run after the offset is computed. Either failure shows a
                    // warning, cleans up the operation and goes to the shared exit with ok false.
                    if (!vm.ArrayOffsetDataValid())
                    {
                        MessageBox.Show(resourceManager.GetString("UI_SpeceNotZero"), resourceManager.GetString("UI_WaringTitle"));
                        ok = false;
                        UserOperationManager.CleanUp();
                        goto endremark1;
                    }

                    if (!vm.ArrayNumDataValid())
                    {
                        MessageBox.Show(resourceManager.GetString("UI_ArrayNumOutOfRange"), resourceManager.GetString("UI_WaringTitle"));
                        ok = false;
                        UserOperationManager.CleanUp();
                        goto endremark1;
                    }


                    var shPositions = new
                        Dictionary<Point3D, List<ElementIdentify>>();


                    // The array count is narrowed to ushort for SHArrayData.
                    var shArrayData = new SHArrayData(offset, (ushort)vm.ArrayNum, vm.AcrossFittingsFlag);
                    // Fills shPositions with one entry per target point, each holding the elements
                    // to copy onto. A false return cleans up and exits with ok false.
                    if (!SHEditLogic.getArraySHPosition(selSHInstance.InstanceID, shArrayData, shPositions))
                    {
                        ok = false;
                        UserOperationManager.CleanUp();
                        goto endremark1;
                    }
                    ok = true;
                    // With no positions, a warning is shown. With fewer positions than requested,
                    // for example 3 for an ArrayNum of 5, the user is asked whether to go on, and
                    // No cancels the command.
                    int realCount = shPositions.Count;
                    if (realCount == 0)
                    {
                        MessageBox.Show(resourceManager.GetString("BL_ArrayOutOfRange"), resourceManager.GetString("UI_WaringTitle"));
                        ok = false;
                        UserOperationManager.CleanUp();
                    }
                    else if (realCount < vm.ArrayNum &&
                             MessageBox.Show(resourceManager.GetString("BL_ArrayPromtYesNo"), resourceManager.GetString("UI_WaringTitle"), MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        ok = false;
                        UserOperationManager.CleanUp();
                    }
                    else
                    {
                        var maxNum = shPositions.Count;

                        var currentUnitIns = resourceManager.GetString("UI_InstanceProcessed");
                        var progressUnitIns = "{0} / " + string.Format("{0}", maxNum) + " " + currentUnitIns;
                        string captionStrIns = resourceManager.GetString("UI_ArraySHTitle");
                        ProgressForm progressFormIns = new ProgressForm(captionStrIns, progressUnitIns, maxNum);
                        progressFormIns.HideAbortButton();

                        // Stays true only while the copies are made. It is reset after the loop,
                        // in the catch and at the shared exit.
                        SHCommonSettings.IsOriginalRootInfo = true;
                        var structReinforcinEleIds = new List<string>();
                        // An exception from one copy is swallowed, so the loop goes on, and any
                        // ids gathered before the failure are still added.
                        foreach (var keyValue in shPositions)
                        {
                            var copiedSHIdsOri = new List<string>();
                            try
                            {
                                var pickPt = keyValue.Key;
                                SHEditLogic.copySHToPipeList(selSHInstance, pickPt, keyValue.Value, copiedSHIdsOri, ref pipeTmpDir, false, structReinforcinEleIds);
                            }
                            catch (Exception)
                            {
                            }
                            m_arraySHIds.AddRange(copiedSHIdsOri);
                            progressFormIns.Increment();// must put it in the last of the loop
                        }

                        progressFormIns.Close();
                        // Messages gathered by the copy calls are joined with CRLF and shown
                        // together in a single warning after the progress form closes.
                        if (structReinforcinEleIds.Count > 0)
                        {
                            string errorMsg = "";
                            foreach (var errorInfo in structReinforcinEleIds)
                            {
                                errorMsg += errorInfo;
                                errorMsg += "\r\n";
                            }
                            MessageBox.Show(errorMsg, resourceManager.GetString("UI_WaringTitle"));
                        }

                        SHCommonSettings.IsOriginalRootInfo = false;
                        ok = true;
                    }
                }
                else
                {
                    UserOperationManager.CleanUp();
                }
            }
            catch (Exception ex)
            {
                // The exception path closes the dialog, cleans up, restores the culture and the
                // flag, then rethrows.
                if (null != vm)
                {
                    vm.closeUI();
                }
                UserOperationManager.CleanUp();
                restoreRevitUICulture();
                SHCommonSettings.IsOriginalRootInfo = false;
                throw ex;
            }
        // Shared exit for the goto jumps and for every path through the if/else above. It closes
        // the dialog, restores the culture and clears the flag.
        endremark1:

            if (null != vm)
            {
                vm.closeUI();
            }
            restoreRevitUICulture();
            SHCommonSettings.IsOriginalRootInfo = false;
            return ok;
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }

        /// <summary>
        /// Returns the live list, which the next execute clears.
        /// </summary>
        public List<string> getArraySHIds()
        {
            return m_arraySHIds;
        }
    }
}
