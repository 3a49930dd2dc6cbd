/*
 * Runs an interactive Revit pick in which the user chooses a pipe, duct or cable tray, and the
 * code traces the elements connected to it into a tree of MEPBranchNode objects.
 * RunSelectedPipeCommand opens a transaction that it always rolls back, starts a mouse and
 * keyboard hook, and calls PickPipes, whose loop repeats PickObject or PickObjects in one of three
 * modes chosen by m_iSelectedWay until it returns or throws. After each accepted seed pick,
 * GetPipeDatas builds a fresh root in m_Branch and calls TraverseMEPBranch; TraverseMEPBranchInner
 * adds a child for each connected neighbour, and HilineElement flattens the tree into m_lstId,
 * which becomes the preselection of the next round. All state sits in static fields shared by the
 * loop and the hook handlers: Enter or Space sets bClickFinish and clicks a window, Escape sets
 * bClickCancel, and the loop reads these flags only after each pick call returns. Callers read the
 * result through GetMainBranchNode and GetMainEndNode.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using AlveVia;
using BrabeRex;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using ElementType=Autodesk.Revit.DB.ElementType;
using UIFrameworkServices;
using Plane = Autodesk.Revit.DB.Plane;

namespace DrareRex
{
    /// <summary>
    /// Choose one or more pipe to create pipeNetworks
    /// </summary>
    public partial class RevitMEPNetSelection
    {
        /// <summary>
        /// Public flag that PickKeyboardEventHandler clears on every key other than Enter, Space
        /// and Escape, and sets to true only after it has posted Escape and performed one undo
        /// step.
        /// </summary>
        public static bool bInUodoClicked = false;
        /// <summary>
        /// Gate for the undo branch of PickKeyboardEventHandler. While it is false, the Z key
        /// combination is treated like any other key and the handler returns true.
        /// </summary>
        public static bool bCanUndo = false;

        /// <summary>
        /// References handed to PickObjects as the preselection. PickPipes rebuilds it from m_lstId
        /// after each trace so that the whole traced network shows as selected in the next pick
        /// round. In mode 2 state 1 it holds only the start reference.
        /// </summary>
        private static List<Reference> m_pPreSelected = null;
        /// <summary>
        /// System the user asked for. JudgePipeMatchSH accepts any element when this is
        /// ME_MIXED_SYSTEM or ME_NOPIPESYSTEM; otherwise it requires a Pipe for hot water, a Duct
        /// for air and a CableTray for power.
        /// </summary>
        private static BrabeRex.MEPSystem m_sysType = BrabeRex.MEPSystem.ME_NOPIPESYSTEM;
        /// <summary>
        /// Filled only by HilineElement, which adds one point for each tree node that carries
        /// mepdata. GetPipeDatas replaces it with an empty list before each fill.
        /// </summary>
        private static List<BrabeRex.Point3D> m_lstPt;
        /// <summary>
        /// Parallel to m_lstPt: HilineElement adds each node's mepdata here in the same block of
        /// the same pre-order walk, so index i of both lists refers to the same node.
        /// </summary>
        private static MEPDataList m_lstData;
        /// <summary>
        /// Ids of the nodes visited by HilineElement. They are used to rebuild m_pPreSelected and,
        /// in mode 2, are handed to NetworkSelectFilter. Initialize creates the list empty, and
        /// GetPipeDatas replaces it before each walk.
        /// </summary>
        private static List<ElementId> m_lstId = null;
        private static SHBatchArrangeData m_arrangedata = null;
        /// <summary>
        /// Root of the traced tree. GetPipeDatas replaces it with a new node on each seed pick, and
        /// every cancel or error path sets it to null, which GetMainBranchNode then returns.
        /// </summary>
        private static MEPBranchNode m_Branch = null;
        /// <summary>
        /// Node whose element matches m_endElementId, set by TraverseBranchToFindEndNode.
        /// GetPipeDatas clears it so that an end from an earlier trace does not survive a new seed
        /// pick.
        /// </summary>
        private static MEPBranchNode m_BranchEnd = null;
        /// <summary>
        /// Pick mode set by RunSelectedPipeCommand. Modes 0 and 1 use PickObjects with a network or
        /// branch prompt; mode 2 picks a start element with PickObject and then an end element
        /// inside the traced network. Any other value leaves the prompt empty and follows the 0/1
        /// path.
        /// </summary>
        private static int m_iSelectedWay = 0;
        /// <summary>
        /// EleIsEblow only checks for elbows when this is 0 or 1; any other value makes it return
        /// false for every element.
        /// </summary>
        private static int m_iSystemType;

        /// <summary>
        /// Bool to indicate user click finish button
        /// </summary>
        private static bool bClickFinish = false;
        /// <summary>
        /// Bool to indicate user click cancel button or exit interaction self
        /// </summary>
        private static bool bClickCancel = false;
        private static bool bPickSingle = false;
        private static bool bClickedByProgramSimulation = false;

        private static bool bMouseDown = false;
        private static bool bBoxSelectMode = false;
        private static bool bShowRectangleSelectWarning = false;

        /// <summary>
        /// Set by TraverseBranchToFindEndNode once the end node is found. In mode 2 it makes
        /// TraverseMEPBranchInner skip further children of the root, and makes HilineElement skip
        /// children whose bArrange is false. PickPipes clears it at the start and whenever it
        /// restarts from the start pick.
        /// </summary>
        private static bool m_bFindEnd = false;
        private static bool m_bClickedOK = false;
        /// <summary>
        /// Set to true by ClickFinish, SendKeyUpESC and SendKeyDownESC each time they send input
        /// themselves.
        /// </summary>
        private static bool bDealedByPlug = false;
        /// <summary>
        /// Cleared by RunSelectedPipeCommand before PickPipes runs. If an
        /// OperationCanceledException ends the pick while this is true and the user did not press
        /// Escape, a box-selection warning is shown.
        /// </summary>
        private static bool m_bEndByBox = false;
        /// <summary>
        /// Boxed cursor positions. boxStartPt takes the cursor position on a real single left
        /// click, and Initialize resets all three to null.
        /// </summary>
        private static ValueType boxStartPt = null;
        private static ValueType boxEndPt = null;
        private static ValueType MousePt = null;
        private static UIDocument UIDoc = null;
        /// <summary>
        /// One-shot timer created lazily by EnableFinishTimer. Initialize drops the reference, so
        /// the next EnableFinishTimer call builds a new timer with its own interval.
        /// </summary>
        private static System.Timers.Timer ClickFinishTimer = null;
        private static Dictionary<string, int> PostionCounter = new Dictionary<string, int>();

        /// <summary>
        /// Arrow shape and snap data. ClearArrowData deletes the shape and clears the id and
        /// direction, but leaves snapArrowPoint, which GetSelectEleImformation and the mode 1 cut
        /// test in TraverseMEPBranchInner read.
        /// </summary>
        private static DirectShape arrowDirectShape = null;
        private static ElementId snapMEPCurveId = null;
        private static XYZ snapArrowDirection = null;
        private static XYZ snapArrowPoint = null;

        /// <summary>
        /// Pipe, duct and cable tray categories, set by Initialize and set back to null when
        /// PickPipes fails or is cancelled.
        /// </summary>
        private static List<BuiltInCategory> allowedCategories = null;

        /// <summary>
        /// Document against which GetEleByElementIdentify resolves host and link-instance ids.
        /// </summary>
        private static Autodesk.Revit.DB.Document m_document = null;
        private static BrabeRex.Point3D m_startPoint = new BrabeRex.Point3D();     //Start pick point
        private static BrabeRex.Point3D m_endPoint = new BrabeRex.Point3D();         //End pick point
        private static BrabeRex.Point3D m_oriPt = new BrabeRex.Point3D();            //The original point of interaction

        private static MEPModelData m_pipedataEnd = null;
        /// <summary>
        /// Set by GetSelectEleImformation from the seed pick, converted in the element's own
        /// document with the link transform.
        /// </summary>
        private static MEPModelData m_pipedataStart = null;
        /// <summary>
        /// Main-window handle, filled lazily from User32._revit_window_handle the first time
        /// ClickFinish, SendKeyUpESC or SendKeyDownESC runs, then reused.
        /// </summary>
        private static IntPtr RevitHwnd=new IntPtr();

        /// <summary>
        /// Element of the single pick in modes 0 and 1. TraverseMEPBranchInner compares against it
        /// to find the seed node, where it skips the snapped connector in mode 1 and the far
        /// connector in mode 0.
        /// </summary>
        private static Element m_intersectedElement = null;
        /// <summary>
        /// Element of the end pick in mode 2. PickPipes sets it to null at the start and on each
        /// restart; TraverseMEPBranchInner stops at it, and TraverseBranchToFindEndNode searches
        /// for it.
        /// </summary>
        private static ElementId m_endElementId = null;
        /// <summary>
        /// When non-empty, any pipe-class element whose system name from GetMepSystemName differs
        /// from this value ends its branch of the trace.
        /// </summary>
        private static string m_strSystem = "";

        /// <summary>
        /// Run select pipe command
        /// </summary>
        /// <returns>true for create pipenetwork info. false for cancel.</returns>
        public static bool RunSelectedPipeCommand(BrabeRex.MEPSystem sysType, Autodesk.Revit.DB.Document doc, int iSelectedWay) 
        {
            // UIDoc is static and read by every other method, so it must be set here before the
            // transaction and the pick loop start.
            UIDoc = (((RevitSHInteration)(SHInteractionManager.GetInstance().SHInteraction))).GetUIDocument();

            // The transaction lets ClearArrowData delete the arrow DirectShape during picking,
            // because Revit only allows deletions inside an open transaction. The finally block
            // rolls it back, which undoes those deletions as well.
            Transaction trans = new Transaction(UIDoc.Document);
            TransactionStatus status = trans.Start("Pipe Pick");
            // If the transaction cannot start, the command reports failure without picking
            // anything.
            if (status != TransactionStatus.Started)
                return false;
            try
            {
                // Stored statically because PickPipes, JudgePipeMatchSH and the tracing methods
                // read these fields instead of taking parameters.
                m_sysType = sysType;
                m_iSelectedWay = iSelectedWay;

                // The hook delivers mouse and keyboard events while Revit's pick call is running.
                // Its handlers only set static flags and send window messages; PickPipes reads the
                // flags after each pick returns.
                SHThreadHook pHook = new SHThreadHook();
                pHook.OnMouseDown += new MouseEventHandler(PickMouseDownEventHandler);
                pHook.OnMouseUp += new MouseEventHandler(PickMouseUpEventHandler);
                pHook.OnMouseMove += new MouseEventHandler(PickMouseMoveEventHandler);
                pHook.KeyPress += new KeyEventHandlerExt(PickKeyboardEventHandler);
                pHook.Start();
                try
                {
                    m_bEndByBox = false;
                    // The hook is stopped on every path out of the pick.
                    if (!PickPipes())
                    {
                        pHook.Stop();
                        return false;
                    }
                    else 
                    {
                        pHook.Stop();
                        return true;
                    }
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    // Escape sets bClickCancel, so a user cancel never shows this warning; only a
                    // cancel that arrives with m_bEndByBox set does.
                    if (m_bEndByBox && !bClickCancel)
                    {
                        System.Resources.ResourceManager resSHSettings = SHCommonSettings.SHResourceManager;
                        MessageBox.Show(resSHSettings.GetString("UI_NotSupport_BoxSelected"), resSHSettings.GetString("UI_WaringTitle"));
                    }
                    // Clearing m_Branch makes GetMainBranchNode return null for any cancelled run.
                    m_Branch = null;
                    pHook.Stop();
                    return false;
                }
                catch (Exception e)
                {
                    // Other errors stop the hook and are rethrown; the finally block still rolls
                    // back the transaction.
                    pHook.Stop();
                    throw e;
                }
            }
            finally 
            {
                // Aways cancel transaction because actual change can happend
                trans.RollBack();
            }
        }

        /// <summary>
        /// Assign event handler
        /// </summary>
        public static void PickMouseDownEventHandler(System.Object sender, System.Windows.Forms.MouseEventArgs e) 
        {
            // Middle-button presses return before bMouseDown is touched.
            if (e.Button == MouseButtons.Middle)
            {
                return;
            }
            bMouseDown = true;

            // Only a single left click not flagged as program-simulated records the box start.
            // Double clicks and simulated clicks leave boxStartPt as it was.
            if (!bClickedByProgramSimulation && e.Button == MouseButtons.Left && e.Clicks==1)
            {
                boxStartPt = System.Windows.Forms.Cursor.Position;
            }
        }
        /// <summary>
        /// Returns false for Enter, Space and a handled undo, and true for Escape and every other
        /// key. The value goes back to SHThreadHook.
        /// </summary>
        public static bool PickKeyboardEventHandler(System.Object sender, System.Windows.Forms.KeyEventArgs e) 
        {
            
            // bClickFinish is set before ClickFinish clicks the window, so when PickObjects
            // returns, the loop in PickPipes already sees the finish request.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
            {
                bClickFinish =  true;
                ClickFinish();
                bClickedByProgramSimulation = false;
                return false;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape removes the arrow, posts an Escape key-up to the main window and marks
                // the session cancelled. PickPipes takes its cancel path once the pick returns or
                // throws.
                ClearArrowData();
                bClickedByProgramSimulation = false;
                IntPtr escKey = new IntPtr(SHRevitCommon.ESCKEY);
                User32.PostMessage(User32._revit_window_handle, User32.WM_KEYUP, escKey, IntPtr.Zero);
                bClickCancel = true;
                return true;
            }
            else
            {
                // Cleared on every other key, so it only reports an undo triggered by the current
                // key.
                bInUodoClicked = false;

                if (bCanUndo)
                { 
                      // With undo allowed, the held modifier plus Z first posts Escape to leave
                      // the running pick, then performs a single undo step through the quick
                      // access toolbar service.
                      if (User32.IsKeyDown(0x11)&& e.KeyCode == Keys.Z)
                    {
                        IntPtr escKey = new IntPtr(SHRevitCommon.ESCKEY);
                        User32.PostMessage(User32._revit_window_handle, User32.WM_KEYUP, escKey, IntPtr.Zero);

                        QuickAccessToolBarService.performMultipleUndoRedoOperations(true, 1);
                        bClickedByProgramSimulation = false;
                        bInUodoClicked = true;
                        return false;
                    }
                }
                return true;

            }
        }
   
        /// <summary>
        /// Get main branch node
        /// </summary>
        public static MEPBranchNode GetMainBranchNode()
        {
            // Root of the tree from the last pick, or null after a cancel or an error.
            return m_Branch;
        }
        /// <summary>
        /// End node found in mode 2, or null when none was found or a new seed pick has been traced
        /// since.
        /// </summary>
        public static MEPBranchNode GetMainEndNode() 
        {
            return m_BranchEnd;        
        }
        public static void GetNetWorkImformation(MEPBranchNode ndFather, MEPBranchNode ndEnd, ref BrabeRex.Point3D ptStart, 
                                                 ref BrabeRex.Point3D ptEnd, ref BrabeRex.MEPModelData dtStart,
                                                 ref BrabeRex.MEPModelData dtEnd) 
        {
          
        }

        /// <summary>
        /// On Click Finish 
        /// </summary>
        private static void ClickFinish() 
        {
            // Sends a button click to a window under the Revit main window. The window tree is
            // rebuilt on every call, windowNode is passed by ref to Module1.le and its Hwnd is
            // read afterwards; a zero handle means nothing is sent.
            IntPtr pWin = IntPtr.Zero; 
            
            //Find the work flow window:
            if (RevitHwnd == IntPtr.Zero) 
            {
                RevitHwnd = User32._revit_window_handle;
            }

            WindowTreeBuilder winsBuilder = new WindowTreeBuilder(RevitHwnd);
            winsBuilder.BuildAllWindowsTree();
            WindowTreeNode windowNode = new WindowTreeNode();
            Module1.le(winsBuilder.RootNode, ref windowNode);
            pWin = windowNode.Hwnd;

            if (pWin != IntPtr.Zero)
            {
                // The flag is set before SendMessage, which waits until the target window has
                // processed the click.
                bDealedByPlug = true;
                const int BM_CLICK = 0x00F5;
                User32.SendMessage(pWin, BM_CLICK, IntPtr.Zero, IntPtr.Zero);
            }

        }

        /// <summary>
        /// Validation the type of selected element.
        /// </summary>
        /// <param name="selPipe"></param>
        /// <returns></returns>
        private static bool JudgePipeMatchSH(Reference selPipe)
        {
            
            // Only specific systems filter here; with ME_MIXED_SYSTEM or ME_NOPIPESYSTEM every
            // pick passes.
            if (m_sysType != BrabeRex.MEPSystem.ME_MIXED_SYSTEM && m_sysType != BrabeRex.MEPSystem.ME_NOPIPESYSTEM)
            {
                Autodesk.Revit.DB.Document doc = UIDoc.Document;
                Autodesk.Revit.DB.Element ele = null;
                // A positive linked id means the pick hit an element inside a linked model, so the
                // element is read from the link instance's document rather than from the host.
                if (Welvidor.RevitAPI.Element.ElemId.GetValue(selPipe.LinkedElementId) > 0)
                {
                    ele = ((RevitLinkInstance)doc.GetElement(selPipe.ElementId)).GetLinkDocument().GetElement(selPipe.LinkedElementId);
                }
                else
                {
                    ele = doc.GetElement(selPipe.ElementId);
                }
                
                // Exact runtime type tests. For example, with ME_AIR_SYSTEM a Duct returns true
                // and a Pipe returns false, while an element that is none of Pipe, Duct or
                // CableTray falls through to the final true.
                if (ele.GetType() == typeof(Pipe))
                {
                    if (m_sysType == BrabeRex.MEPSystem.ME_HOTWATER_SYSTEM)
                    {
                        return true;
                    }
                    else { return false;}
                }
                else if (ele.GetType() == typeof(Duct))
                {
                    if (m_sysType == BrabeRex.MEPSystem.ME_AIR_SYSTEM)
                    { return true; }
                    else { return false; }
                
                }
                else if (ele.GetType() == typeof(CableTray))
                {
                    if (m_sysType == BrabeRex.MEPSystem.ME_POWER_SYSTEM)
                    { return true; }
                    else { return false; }
                }
            }
            return true;
        }
        /// <summary>
        /// Pick pipes.
        /// </summary>
        /// <returns>True for Successful, False for failed or cancel.</returns>
        private static bool PickPipes()
        {
            // Runs the interactive loop and returns true when the user finishes, or false on
            // cancel or when the start pick yields nothing. OperationCanceledException and other
            // errors are rethrown after cleanup. Results are left in the static tree and id fields
            // rather than returned.
            IList<Reference> selPipes = null;
            Reference refFirst = null;
            bool bHasFirstFinished = false;

            //Initialization.
            Initialize();

            // Creates a selection filter for pick pipes
            Autodesk.Revit.DB.Document doc = UIDoc.Document;
           
            OneLinkPipeSelectionFilter pipeSelFilter=null;
           

            System.Resources.ResourceManager resSHSettings = SHCommonSettings.SHResourceManager;
            // Prompt strings: sOrg for a fresh pick in modes 0 and 1, sEndOrg once a network is
            // preselected, and sFirst and sEndPipe for the start and end picks of mode 2.
            string sOrg = "";
            string sEndOrg = resSHSettings.GetString("UI_BatchArrange_OkCalcelLeft");
            string sEndPipe = resSHSettings.GetString("UI_BatchArrange_SelectEndPipe");
            string sFirst = resSHSettings.GetString("UI_BatchArrange_SelectStartPipe");
            

            // Mode 0 passes true for bHasFirstFinished to the filter; modes 1 and 2 pass false.
            // Apart from that, only the prompt differs between the modes.
            if (m_iSelectedWay == 0)
            {
                bHasFirstFinished = true;
                sOrg = resSHSettings.GetString("UI_BatchArrange_SelectNetwork");
            }
            else if (m_iSelectedWay == 1)
            { 
                sOrg = resSHSettings.GetString("UI_BatchArrange_SelectBranch");
            }
            else if (m_iSelectedWay == 2)
            {
                sOrg = resSHSettings.GetString("UI_BatchArrange_SelectStartPipe");
            }

            // noSelFilter is used whenever a traced network is already preselected, so that round
            // only shows the OK/Cancel prompt; pipeSelFilter is used for a fresh pick.
            NoSelectFilter noSelFilter = new NoSelectFilter();
            pipeSelFilter = new OneLinkPipeSelectionFilter(doc, bHasFirstFinished, null);

            // Pick the objects(Pipe).
            m_pPreSelected = new List<Reference>();
            // The flags are reset on each call because the keyboard handler sets them during a
            // pick, and the loop tests them afterwards.
            bClickCancel = false;
            bClickFinish = false;

            try
            {
                // Mode 2 state: 0 means no start has been picked, 1 means the start is picked and
                // traced, and 2 means the end is picked and the range trimmed.
                int iHasSelFirst = 0;
                refFirst = null;
                m_endElementId = null;
                m_bFindEnd = false;
                
                // The loop is left only through a return or an exception; every other case
                // continues to a new pick round.
                while (true)
                {
                    bClickedByProgramSimulation = false;
                    bShowRectangleSelectWarning = false;
                    //Pick pipes
                    selPipes = new List<Reference>();

                    if (m_iSelectedWay != 2)
                    {
                        // With a preselection, the user can only confirm or cancel the shown
                        // network; without one, they pick a new seed.
                        if (m_pPreSelected.Count > 0)
                        {
                            selPipes = UIDoc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, noSelFilter, sEndOrg, m_pPreSelected);
                            
                        }
                        else 
                        {
                            selPipes = UIDoc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, pipeSelFilter, sOrg, m_pPreSelected);
                            
                        }
                        // Each pick round removes the arrow shape, whatever the result.
                        ClearArrowData();

                        //If no pick the element.
                        if (selPipes == null || selPipes.Count == 0)
                        {
                            // On an empty result, Escape clears the selection and fails, and Enter
                            // or Space keeps the current tree and succeeds. Anything else drops
                            // the preselection and ids, so the next round starts a fresh pick.
                            if (bClickCancel)
                            {
                                UIDoc.Selection.SetElementIds(new List<ElementId>());
                                m_Branch = null;
                                return false;
                            }
                            else if (bClickFinish) 
                            {
                                return true;
                            }
                            else 
                            {
                                UIDoc.Selection.SetElementIds(new List<ElementId>());
                                m_lstId.Clear();
                                m_pPreSelected.Clear();
                                continue;
                            }
                        }
                        // Exactly one element is a new seed: it is type-checked, traced with
                        // GetPipeDatas, and its network becomes the preselection for the next
                        // round.
                        if (selPipes.Count == 1)
                        {
                            //JUdge the type of selecting element.
                            #region Check
                            if (!JudgePipeMatchSH(selPipes[0]))
                            {
                                //  Error
                                string sError = resSHSettings.GetString("Warning_BatchArrange_NotMatch_SHPipe");
                                MessageBox.Show(sError, resSHSettings.GetString("UI_WaringTitle"));
                                // A mismatch shows a warning and repeats the round with the state
                                // unchanged.
                                continue;
                            }
                            #endregion
                            // Kept for TraverseMEPBranchInner, which recognises the seed node by
                            // this element.
                            m_intersectedElement = UIDoc.Document.GetElement(selPipes[0]);
                            m_lstId.Clear();
                            
                            // The start point is replaced only when projecting onto the view
                            // returns a point; otherwise the previous m_startPoint stays.
                            if (SHPickObjects.GetRealPointOnView(doc, selPipes[0].GlobalPoint) != null)
                            {
                                m_startPoint = ConvertUtility.ConvertMetricValue(SHPickObjects.GetRealPointOnView(doc, selPipes[0].GlobalPoint));
                            }

                            UIDoc.Selection.SetElementIds(new List<ElementId>());
                            // GetPipeDatas replaces m_lstId with the ids of the traced tree, so
                            // the preselection below is built from the new network.
                            GetPipeDatas(selPipes[0]);
                            m_pPreSelected.Clear();
                            
                            foreach (ElementId id in m_lstId)
                            {
                                Autodesk.Revit.DB.Element ele = doc.GetElement(id);
                                Reference r = new Reference(ele);
                                m_pPreSelected.Add(r);
                            }
                            
                            // The flags are checked after tracing, so a finish pressed during this
                            // pick returns true with the new tree in place.
                            if (bClickFinish)
                            {
                                return true;
                            }
                            else if (bClickCancel)
                            {
                                UIDoc.Selection.SetElementIds(new List<ElementId>());
                                m_Branch = null;
                                return false;
                            }

                            iHasSelFirst = 1;

                            continue;
                        }
                        else 
                        {
                            // With more than one element there is no new trace; only the flags
                            // decide, and without either flag the round repeats.
                            if (bClickFinish)
                            {
                                return true;
                            }
                            else if (bClickCancel)
                            {
                                UIDoc.Selection.SetElementIds(new List<ElementId>());
                                m_Branch = null;
                                return false;
                            }
                            continue;
                        }
  
                    }
                    else
                    {
                        // Mode 2 branch. iHasSelFirst moves from 0 (pick start) to 1 (pick end) to
                        // 2 (confirm range), and Escape is checked before each pick.
                        if (bClickCancel)
                        {
                            UIDoc.Selection.SetElementIds(new List<ElementId>());
                            m_Branch  = null;
                            ClearArrowData();
                            return false;
                        }

                        // Finish is honoured here only after an end has been chosen.
                        if (iHasSelFirst == 2 && bClickFinish == true)
                        {
                            return true;
                        }

                        pipeSelFilter = new OneLinkPipeSelectionFilter(doc, false, null);
                        // State 1: the start reference is the only preselection, and
                        // NetworkSelectFilter receives m_lstId, the ids traced from the start.
                        if (iHasSelFirst == 1)
                        {
                            m_pPreSelected.Clear();
                            m_pPreSelected.Add(refFirst);
                            NetworkSelectFilter net = new NetworkSelectFilter(m_lstId);
                            selPipes = UIDoc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, net, sEndPipe, m_pPreSelected);
                            ClearArrowData();
                            // If nothing is picked, the start is dropped and the state returns to
                            // 0.
                            if (selPipes.Count == 0)
                            {
                                m_lstId.Clear();
                                m_pPreSelected.Clear();
                                refFirst = null;
                                iHasSelFirst = 0;
                                continue;
                            }
                            
                            
                            // The end is whichever of the first and last references is not the
                            // start. With refs [S, X] where S is the start, refStart matches S, so
                            // the end is X; with [X, S], refStart differs, and the end is again X.
                            if (selPipes != null && selPipes.Count >= 2)
                            {
                                iHasSelFirst = 2;
                                
                                Reference refStart = selPipes[0];
                                Reference refEnd = selPipes[selPipes.Count - 1];
                                if (refStart.ElementId != refFirst.ElementId)
                                {
                                    m_endElementId = refStart.ElementId;
                                }
                                else 
                                {
                                    m_endElementId = refEnd.ElementId;
                                }
                               

                                // The end point always comes from the second reference, projected
                                // onto the view and converted in the same way as the start point.
                                m_endPoint = ConvertUtility.ConvertMetricValue(SHPickObjects.GetRealPointOnView(doc, selPipes[1].GlobalPoint));
                            }
                            // m_lstId is emptied before ModifyPipeDatasSelRange runs, and the
                            // preselection is rebuilt from whatever ids m_lstId holds afterwards.
                            m_lstId.Clear();

                            ModifyPipeDatasSelRange();
                            m_pPreSelected.Clear();

                            foreach (ElementId id in m_lstId)
                            {
                                Autodesk.Revit.DB.Element ele = doc.GetElement(id);
                                Reference r = new Reference(ele);
                                m_pPreSelected.Add(r);
                            }
                            continue;
                        }

                        // State 0: a single PickObject for the start. An
                        // OperationCanceledException from it leaves through the catch below.
                        if (iHasSelFirst == 0)
                        {
                            m_pPreSelected.Clear();
                            pipeSelFilter = new OneLinkPipeSelectionFilter(doc, false, null);
                            refFirst = UIDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, pipeSelFilter, sFirst);

                            // The start point is taken before the type check, so a rejected pick
                            // still overwrites m_startPoint.
                            m_startPoint = ConvertUtility.ConvertMetricValue(SHPickObjects.GetRealPointOnView(doc, refFirst.GlobalPoint));

                            if (!JudgePipeMatchSH(refFirst))
                            {
                                //  Error
                                string sError = resSHSettings.GetString("Warning_BatchArrange_NotMatch_SHPipe");
                                MessageBox.Show(sError, resSHSettings.GetString("UI_WaringTitle"));
                                continue;
                            }
                            ClearArrowData();
                            if (bClickCancel)
                            {
                                UIDoc.Selection.SetElementIds(new List<ElementId>());
                                m_Branch = null;
                                return false;
                            }
                            if (refFirst == null)
                            {
                                return false;
                            }
                           
                            // Tracing from the start fills m_lstId for the end pick in state 1.
                            iHasSelFirst = 1;
                            GetPipeDatas(refFirst);
                            continue;
                        }
                        else if (iHasSelFirst == 2)
                        {
                            m_pPreSelected.Clear();

                            foreach (ElementId id in m_lstId)
                            {
                                Autodesk.Revit.DB.Element ele = doc.GetElement(id);
                                Reference r = new Reference(ele);
                                m_pPreSelected.Add(r);
                            }

                            selPipes = UIDoc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, noSelFilter, sEndOrg, m_pPreSelected);
                            ClearArrowData();
                            if (selPipes == null || selPipes.Count <= m_pPreSelected.Count)
                            {
                                if (bClickFinish)
                                {
                                    return true;
                                }
                                else 
                                {
                                    iHasSelFirst = 1;
                                    m_pPreSelected.Clear();
                                    m_lstId.Clear();
                                    m_bFindEnd = false;
                                    m_endElementId = null;
                                    GetPipeDatas(refFirst);
                                    continue;
                                }                                
                            }
                        }
                    }

                }


            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
            {
                // Cleans up on cancel, then rethrows so that RunSelectedPipeCommand can stop the
                // hook and decide whether to show the box warning.
                m_Branch = null;
                UIDoc.Selection.SetElementIds(new List<ElementId>());
                allowedCategories = null;
                ClearArrowData();
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other error gets the same cleanup before being rethrown.
                m_Branch = null;
                UIDoc.Selection.SetElementIds(new List<ElementId>());
                allowedCategories = null;
                ClearArrowData();
                throw ex;
            }
        }
        /// <summary>
        /// Posts an Escape key-up to the main window without waiting for it to be handled; the
        /// handle is cached in RevitHwnd.
        /// </summary>
        private static void SendKeyUpESC()
        {
            if (RevitHwnd== IntPtr.Zero) 
            {
                RevitHwnd = User32._revit_window_handle;
            }

            bDealedByPlug = true;
            IntPtr escKey = new IntPtr(SHRevitCommon.ESCKEY);
            User32.PostMessage(RevitHwnd, User32.WM_KEYUP, escKey, IntPtr.Zero);

        }
        /// <summary>
        /// Same as SendKeyUpESC, but posts the key-down message.
        /// </summary>
        private static void SendKeyDownESC()
        {
            if (RevitHwnd == IntPtr.Zero)
            {
                RevitHwnd = User32._revit_window_handle;
            }

            bDealedByPlug = true;
            IntPtr escKey = new IntPtr(SHRevitCommon.ESCKEY);
            User32.PostMessage(RevitHwnd, User32.WM_KEYDOWN, escKey, IntPtr.Zero);

        }
        private static void SendUndo() 
        {
            // One undo step through the quick access toolbar service, the same call the keyboard
            // handler uses.
            QuickAccessToolBarService.performMultipleUndoRedoOperations(true, 1);
        }
        
        /// <summary>
        /// Enable user clicking finish internal.
        /// </summary>
        private static void EnableFinishTimer(int interval) 
        {
            // The interval only takes effect when the timer is created; later calls restart the
            // existing timer with its first interval until Initialize drops it. AutoReset false
            // makes each start fire once.
            if (ClickFinishTimer == null)
            {
                ClickFinishTimer = new System.Timers.Timer(interval);
                ClickFinishTimer.AutoReset = false;
                ClickFinishTimer.Elapsed += new ElapsedEventHandler(FinishTimer_Elapsed);
            }
            ClickFinishTimer.Enabled = true;
            ClickFinishTimer.Start();
            
       }
        private static void FinishTimer_Elapsed(object sender, ElapsedEventArgs e) 
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread unless a synchronizing
            // object is set, and none is set here, so ClickFinish runs off the thread that runs
            // the pick.
            ClickFinish();
        }
        /// <summary>
        /// Get All Informaion 
        /// </summary>
        /// <param name="refer"></param>
        private static void GetPipeDatas(Reference refer)
        {            
            // The order matters. The seed's start data is read first; a fresh root replaces
            // m_Branch and the old end is cleared before tracing; mode 1 then adjusts the start;
            // and the three lists are recreated just before HilineElement appends to them.
            GetSelectEleImformation(refer);
            m_Branch = new MEPBranchNode();
            m_BranchEnd  = null;
            TraverseMEPBranch();
            if (m_iSelectedWay == 1)
            {
                ModifyBranchStart();
            }
            m_lstPt = new List<BrabeRex.Point3D>();
            m_lstData = new MEPDataList();
            m_lstId = new List<ElementId>();
            HilineElement(m_Branch);
            
        }
        /// <summary>
        /// Depth-first search for m_endElementId. On a match, the node becomes m_BranchEnd, gets
        /// m_endPoint as its modified end, and loses its first child attached through an End
        /// connector; its subtree is not searched further. Siblings are still visited, so a later
        /// match would overwrite an earlier one.
        /// </summary>
        private static void TraverseBranchToFindEndNode(MEPBranchNode ndCur) 
        {
            if (ndCur.EleID == m_endElementId)
            {
                m_BranchEnd = ndCur;
                m_bFindEnd = true;
                m_BranchEnd.ptEndModify = m_endPoint;

                MEPBranchNode ndRemove = null;

                //Remove the child node linked at an end connector.
                List<MEPBranchNode> lstChild = m_BranchEnd.lstChild;
                if (lstChild != null && lstChild.Count > 0)
                {
                    foreach (MEPBranchNode nd in m_BranchEnd.lstChild)
                    {
                        if (nd.connSelf.m_Connector.ConnectorType == ConnectorType.End)
                        {
                            ndRemove = nd;
                            break;
                        }
                    }
                    if (ndRemove != null)
                    {
                        if (m_BranchEnd.lstChild.Contains(ndRemove)) 
                        {
                            m_BranchEnd.lstChild.Remove(ndRemove);
                        }
                    }

                }
                return;
            }
            List<MEPBranchNode> list = ndCur.lstChild;
            if (list != null&&list.Count>0)
            {
                foreach (MEPBranchNode nd in ndCur.lstChild)
                {
                    TraverseBranchToFindEndNode(nd);
                }
            }
            return;
        }
        private static void Initialize()
        {
            // Resets per-session state at the start of each PickPipes call, including a new empty
            // m_lstId, so the first HilineElement call and the clear calls have a list to work on.
            m_lstId = new List<ElementId>();
            
            ClickFinishTimer = null;
            bBoxSelectMode = false;
            bMouseDown = false;
            
            boxStartPt = null;
            boxEndPt = null;
            MousePt = null;
            bClickedByProgramSimulation = false;

            PostionCounter.Clear();

            allowedCategories = new List<BuiltInCategory>();
            allowedCategories.Add(BuiltInCategory.OST_PipeCurves);
            allowedCategories.Add(BuiltInCategory.OST_DuctCurves);
            allowedCategories.Add(BuiltInCategory.OST_CableTray);

        }

        /// <summary>
        /// Finds an MEP curve near a point in the active view. A 3D view casts rays, while section,
        /// plan, ceiling, elevation and engineering plan views intersect a thin cylinder along the
        /// view direction. Any other view type, or a null argument, gives null.
        /// </summary>
        private static Autodesk.Revit.DB.Element SearchNearbyElement(UIDocument uiDocument, XYZ searchPt, List<BuiltInCategory> categoryList, ref XYZ intersectPoint)
        {
            if (uiDocument != null && searchPt != null && categoryList != null)
            {
                ElementMulticategoryFilter catFilter = new ElementMulticategoryFilter(categoryList);

                Autodesk.Revit.DB.View view = UIDoc.Document.ActiveView;
               
                if (view.ViewType == ViewType.ThreeD)
                {
                    XYZ direction;
                    List<XYZ> listVectorDir = new List<XYZ>();
                    direction = view.ViewDirection;
                    XYZ RightDir, UpDir;
                    RightDir = view.RightDirection;
                    UpDir = direction.CrossProduct(RightDir);

                    // Six search directions: along and against the view direction, then right,
                    // then up, in that order. The first direction that hits anything wins.
                    listVectorDir.Add(direction);
                    listVectorDir.Add(-direction);

                    listVectorDir.Add(RightDir);
                    listVectorDir.Add(-RightDir);

                    listVectorDir.Add(UpDir);
                    listVectorDir.Add(-UpDir);

                    View3D fauxView3d = (View3D)view;

                    // Subtracting a negative multiple moves the ray start a fixed distance along
                    // the view direction from searchPt.
                    XYZ counterVector = searchPt.Subtract(-0.16400970937479498d * direction);
                 
                    // Only elements in categoryList are hit, and FindReferenceTarget.Element
                    // returns whole elements. The active view is cast to View3D for the
                    // intersector.
                    ReferenceIntersector ri = new ReferenceIntersector(catFilter, FindReferenceTarget.Element, fauxView3d);
                    ReferenceWithContext refContext = null;
                    foreach(XYZ pDir in listVectorDir)
                    {

                        refContext = ri.FindNearest(counterVector, pDir);
                        if (null != refContext)
                        {
                            break;
                        }

                    }
                    
                    if (refContext != null)
                    {
                        Reference reference = refContext.GetReference();
                        intersectPoint = reference.GlobalPoint;

                        Element element = UIDoc.Document.GetElement(reference.ElementId);
                      
                        return element;
                    }
                    
                }
                else if (view.ViewType == ViewType.Section || view.ViewType == ViewType.FloorPlan || view.ViewType == ViewType.CeilingPlan || view.ViewType == ViewType.Elevation || view.ViewType == ViewType.EngineeringPlan)
                {
 
                    try
                    {
                        XYZ viewDirection = null;
                        XYZ Origin = null;
                        double dLength = 0.0d;
                        // Elevation and engineering plan views reach this first branch. Tracing
                        // the numbers, Origin is searchPt moved 10000 against viewDirection and
                        // the cylinder is 20000 long, so it spans 10000 on each side of searchPt.
                        if (view.ViewType != ViewType.Section && view.ViewType != ViewType.FloorPlan && view.ViewType != ViewType.CeilingPlan)
                        {
                            viewDirection = view.ViewDirection.Negate();
                            double dZPerSearch = 10000.0d;
                            dLength = 20000.0d;
                            Origin = searchPt.Add((viewDirection.Negate().Multiply(dZPerSearch)));
                        }
                        else
                        {
                            // Sections search along ViewDirection, while floor and ceiling plans
                            // search against it. Origin sits 50 before searchPt and the cylinder
                            // is 2 × 50 = 100 long, so it spans 50 on either side.
                            if (view.ViewType == ViewType.Section)
                            {
                                viewDirection = view.ViewDirection;
                            }
                            else
                            {
                                viewDirection = view.ViewDirection.Negate();
                            }
                            double dZSerachUp = 50.0d;
                            Origin = searchPt.Add((viewDirection.Negate().Multiply(dZSerachUp)));
                            
                            dLength = 2 * dZSerachUp;
                        }
                        
                        // Cylinder radius passed to CreateCylinder, in Revit internal units like
                        // the other lengths here.
                        double dRadius = 0.06561679790026247;

                        Autodesk.Revit.DB.Solid pSolid = CreateCylinder(Origin, viewDirection, dRadius, dLength);
                        
                        // The solid's bounding box, mapped through its transform, gives a quick
                        // outline filter that is applied before the exact solid intersection test.
                        BoundingBoxXYZ boundingBox = pSolid.GetBoundingBox();
                        XYZ min = boundingBox.Transform.OfPoint(boundingBox.Min);
                        XYZ max = boundingBox.Transform.OfPoint(boundingBox.Max);

                        Outline outline = new Outline(min, max);

                        BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(outline);
                        ElementIntersectsSolidFilter solidFilter = new ElementIntersectsSolidFilter(pSolid);
                            
                        // Only elements in the active view are collected.
                        FilteredElementCollector collector = new FilteredElementCollector(UIDoc.Document, UIDoc.Document.ActiveView.Id);
                        collector.WherePasses(catFilter).WherePasses(bbFilter).WherePasses(solidFilter);
                        IList<Element> elements = collector.ToElements();

                        if (elements != null && elements.Count > 0)
                        {
                           
                            Line pickRay = Line.CreateBound(Origin, (Origin + viewDirection * dLength));

                            Element selectedElement = null;

                            // Iterate through the list of elements; the last matching one is kept.
                            foreach (Element ele in elements)
                            {
                                // Among the hits, the last Pipe, Duct, CableTray, fabrication
                                // ductwork or fabrication pipework element in collector order is
                                // returned. intersectPoint is taken from a reference built from
                                // that element.
                                BuiltInCategory bltCategory = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(ele.Category.Id);
                                if (ele.GetType() == typeof(Pipe) || ele.GetType() == typeof(Duct) || ele.GetType() == typeof(CableTray)
                                    || (long)bltCategory == (long)BuiltInCategory.OST_FabricationDuctwork
                                    || (long)bltCategory == (long)BuiltInCategory.OST_FabricationPipework)
                                {
                                    Reference curveRef = new Reference(ele);
                                    if (curveRef != null)
                                    {
                                        intersectPoint = curveRef.GlobalPoint;
                                    }

                                    selectedElement = ele;
                                }

                            }
                            if (selectedElement != null)
                            {
                                return selectedElement;
                            }
                            else { return null; }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Exceptions in the cylinder search are swallowed and give null, the same as
                    // finding no element.
                    return null;
                }
                    
            }
            return null;
        }
    
        private static bool GetPipeStartEndPoint(Element pipe,
            ref XYZ ptS, ref XYZ ptE, ref bool bStartLink, ref bool bEndLink,
            ref double dWidth, ref Connector connS, ref Connector connE)
        {   
            // Reads the End connectors of a Pipe, Duct or CableTray. Returns false unless exactly
            // two exist; otherwise ptS and dWidth come from the first and ptE from the second.
            Autodesk.Revit.DB.ConnectorSet pConnectors = null;
            if (pipe.GetType() == typeof(Pipe))
            {
                Pipe pipe1 = (Pipe)pipe;
                if ((pipe1.ConnectorManager != null))
                {
                    pConnectors = pipe1.ConnectorManager.Connectors;
                }
            }
            else if (pipe.GetType() == typeof(Duct))
            {
                Duct duct1 = (Duct)pipe;
                if ((duct1.ConnectorManager != null))
                {
                    pConnectors = duct1.ConnectorManager.Connectors;
                }
            }
            else if (pipe.GetType() == typeof(CableTray))
            {
                CableTray pTray = (CableTray)pipe;
                if ((pTray.ConnectorManager != null))
                {
                    pConnectors = pTray.ConnectorManager.Connectors;
                }
            }

            ConnectorSet connPipe = new ConnectorSet();
            ConnectorSet connAll = new ConnectorSet();
            foreach (Connector conn in pConnectors)
            {
                if (conn.ConnectorType == ConnectorType.End)
                {
                    connPipe.Insert(conn);
                }
                if (conn.IsConnected)
                {
                    connAll.Insert(conn);
                }
            }
            if (connPipe.Size != 2)
            {
                return false;
            }
            //Head/end point ProcessWidth
            int iC = 0;
            foreach (Connector conn in connPipe)
            {
                if (iC == 0)
                {
                    ptS = conn.Origin;
                    // The width is the diameter for round connectors and the width for rectangular
                    // ones; for any other profile it is left unchanged.
                    if (conn.Shape == ConnectorProfileType.Round)
                    {
                        dWidth = conn.Radius * 2;
                    }
                    else if (conn.Shape == ConnectorProfileType.Rectangular)
                    {
                        dWidth = conn.Width;
                    }
                }
                else
                {
                    ptE = conn.Origin;
                }
                iC++;
            }
            if (connPipe.Size == 0)
            {
                bStartLink = false;
                bEndLink = false;
                return true;
            }
            else if (connPipe.Size == 1)
            {
                foreach (Connector conn in connPipe)
                {
                    XYZ pt = conn.Origin;
                    if (pt.DistanceTo(ptS) < pt.DistanceTo(ptE))
                    {
                        connS = conn;
                        bStartLink = true;
                        bEndLink = false;
                    }
                    else
                    {
                        connE = conn;
                        bStartLink = false;
                        bEndLink = true;
                    }
                    break;
                }
            }
            else if (connPipe.Size == 2)
            {
                // Each connector goes to connS or connE according to which of ptS and ptE it lies
                // nearer to. For example, a connector at ptS has distance 0 there and becomes
                // connS.
                bStartLink = true;
                bEndLink = true;
                foreach (Connector conn in connPipe)
                {
                    XYZ pt = conn.Origin;
                    if (pt.DistanceTo(ptS) < pt.DistanceTo(ptE))
                    {
                        connS = conn;
                        bStartLink = true;
                        bEndLink = false;
                    }
                    else
                    {
                        connE = conn;
                        bStartLink = false;
                        bEndLink = true;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Create Cylinder
        /// </summary>
        /// <param name="startPt">The start point of the cylinder</param>
        /// <param name="dir">The direction of the cylinder</param>
        /// <param name="radius_ft">The radius length of the cylinder</param>
        /// <param name="length_ft">The length of the cylinder </param>
        /// <returns>returns the cylinder element</returns>
        private static Autodesk.Revit.DB.Solid CreateCylinder(XYZ startPt, XYZ dir, double radius_ft, double length_ft)
        {
            // The plane's normal is the extrusion direction, so the circular profile lies across
            // it. Two half-arcs of radius_ft, from 0 to π and from π to 2π, join into one closed
            // loop that is extruded length_ft along dir.
            Plane plane = Plane.CreateByNormalAndOrigin(dir, startPt);

            List<Curve> profile = new List<Curve>();

            profile.Add(Arc.Create(plane, radius_ft, 0, Math.PI));

            profile.Add(Arc.Create(plane, radius_ft, Math.PI, 2 * Math.PI));

            CurveLoop curveLoop = CurveLoop.Create(profile);
            List<CurveLoop> loopList = new List<CurveLoop>();
            loopList.Add(curveLoop);

            return GeometryCreationUtilities.CreateExtrusionGeometry(loopList, dir, length_ft);
        }

        private static void ClearArrowData()
        {
            // Deletes the arrow shape only while it is still a valid object. The deletion needs
            // the open transaction from RunSelectedPipeCommand, whose rollback undoes it again.
            snapMEPCurveId = null;
            snapArrowDirection = null;
            if ((arrowDirectShape != null) && arrowDirectShape.IsValidObject)
            {
                UIDoc.Document.Delete(arrowDirectShape.Id);
            }

            arrowDirectShape = null;


        }

        private static UIView GetUIView()
        {
            // Returns the open UI view that shows the active view, or null when none matches.
            UIView retView = null;
            Autodesk.Revit.DB.View pView = UIDoc.Document.ActiveView;
            foreach (UIView pUIView in UIDoc.GetOpenUIViews())
            {
                if (pUIView.ViewId.Equals(pView.Id))
                {
                    retView = pUIView;
                    break;
                }
            }

            return retView;
        }
        
        /// <summary>
        /// Collect start pipe message used to create.
        /// </summary>
        /// <param name="reference">Picked pipe</param>
        private static bool GetSelectEleImformation(Reference reference)
        {
            // Resolves a linked pick to the element in the link document, along with the link's
            // UniqueId and total transform; a host pick uses the identity transform and an empty
            // link id. The converted data, built with snapArrowPoint as the last argument, goes to
            // m_pipedataStart. Always returns true.
            var doc = UIDoc.Document;
            Autodesk.Revit.DB.Element pModelEle = null;
            Autodesk.Revit.DB.Document pOwnDoc = doc;
            string sLinkUniqueID = "";
            Transform revitTransform = Autodesk.Revit.DB.Transform.Identity;
            if (Welvidor.RevitAPI.Element.ElemId.GetValue(reference.LinkedElementId) > 0)
            {
                RevitLinkInstance pRevitLink = (RevitLinkInstance)doc.GetElement(reference.ElementId);
                pOwnDoc = pRevitLink.GetLinkDocument();
                pModelEle = pOwnDoc.GetElement(reference.LinkedElementId);
                sLinkUniqueID = pRevitLink.UniqueId;
                revitTransform = pRevitLink.GetTotalTransform();
            }
            else
            {
                pModelEle = doc.GetElement(reference.ElementId);
            }

            m_pipedataStart = ConvertUtility.ConvertMEPModelData(pOwnDoc, revitTransform, pModelEle, sLinkUniqueID, snapArrowPoint);    
            return true;
        }
        
        /// <summary>
        /// Get the connector 
        /// </summary>
        /// <param name="elem"></param>
        /// <param name="linkTransform"></param>
        /// <param name="retConnectors"></param>
        /// <returns></returns>
        private static bool GetAllLinkConnectors(Element elem, Transform linkTransform, List<MEPConnector> retConnectors) 
        {
            // For each physical connector of elem, collects the connectors of other elements
            // joined to it, so retConnectors describes the neighbours rather than elem itself.
            // Results are appended to the caller's list, and the return value is always false.
            List<MEPConnector> lstConnectors = new List<MEPConnector>();
            List<MEPConnector> tmpConnectors = null;

            ConnectorSet conns=GetAllConnectors(elem);

            if (conns != null)
            {
                GetPhysicalConnectors(conns, linkTransform, lstConnectors);
            }
            foreach (MEPConnector pcon in lstConnectors)
            {
                tmpConnectors = new List<MEPConnector>();
                GetLinkedPhysicalConnectors(pcon.m_Connector, linkTransform, tmpConnectors);
                if (tmpConnectors != null && tmpConnectors.Count > 0)
                {
                    foreach (MEPConnector tmpCon in tmpConnectors)
                    {
                        retConnectors.Add(tmpCon);
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Recursively grows the tree from one element. Each neighbour connector becomes a child
        /// node for the connector's owning element, unless that element has already been visited or
        /// a mode rule skips it; a system-name mismatch stops the branch. Returns false when elem
        /// has no neighbours or is rejected, and true otherwise.
        /// </summary>
        private static bool TraverseMEPBranchInner(ref Element elem, Transform linkTransform, 
                                                   MEPBranchNode MEPBranch,HashSet<ElementId> hHasTraveled)
        {
             String thisType = GetMepSystemName(elem);
             if (GetMepClassType(elem) == MEPClassType.Pipe)
             {
                 if (m_strSystem != "" && thisType != m_strSystem) 
                 { 
                    return false; 
                 }         
             }

            List<MEPConnector> connectors = new List<MEPConnector>();
            GetAllLinkConnectors(elem, linkTransform, connectors);

            if (connectors != null && connectors.Count > 0)
            {
                // A node still without data that has exactly two neighbours is converted when it
                // is an elbow. The conversion tries the first neighbour connector's origin and
                // falls back to the second when the first returns null.
                if (MEPBranch.mepdata == null)
                {
                    if (connectors.Count == 2)
                    {
                        string sLinkUniqueID = "";
                        MEPConnector pMEPcon = MEPBranch.connSelf;
                        if (pMEPcon != null)
                        {
                            sLinkUniqueID = pMEPcon.m_Connector.Owner.UniqueId;
                        }

                        if (EleIsEblow(elem))
                        {
                            MEPModelData pEbData = ConvertUtility.ConvertMEPModelData(UIDoc.Document, linkTransform, elem, sLinkUniqueID, connectors[0].m_Connector.Origin);
                            if (pEbData == null)
                            {
                                pEbData = ConvertUtility.ConvertMEPModelData(UIDoc.Document, linkTransform, elem, sLinkUniqueID, connectors[1].m_Connector.Origin);
                            }
                            MEPBranch.mepdata = pEbData;
                        }
                    }
                }
                // Mode 1 at the seed node: finds the 1-based index of the last End neighbour
                // connector within 5 inches of snapArrowPoint, and that neighbour is skipped
                // below. For example, End connectors at 8 and 2 inches give iCut 2, so the second
                // neighbour is not traced.
                bool bSnapInCutRoot = false;
                int iCut = -1;
                int i = 0;
                double clsV = ConvertUtility.ConvertInchValue(5);
                if (m_iSelectedWay == 1)
                {
                    if (MEPBranch.EleID == m_intersectedElement.Id)
                    {
                        bSnapInCutRoot = true;
                        foreach (MEPConnector mepCon in connectors)
                        {
                            i++;
                            if (mepCon.m_Connector.ConnectorType == ConnectorType.End)
                            {
                                double dTemp = snapArrowPoint.DistanceTo((mepCon.m_Connector.Origin));
                                if (dTemp < clsV)
                                {
                                    iCut = i;
                                }
                            }
                        }
                    }
                }
                i = 0;
                foreach (MEPConnector mepCon in connectors)
                {
                    i++;
                    if (bSnapInCutRoot && iCut > -1 && iCut == i)
                    {
                        continue;
                    }

                    // Mode 0 at the seed element: a neighbour connector within 0.5 of the seed's
                    // unLinked connector from GetPipeLinkedPipeConn is skipped.
                    if (m_iSelectedWay == 0)
                    {
                        if (elem == m_intersectedElement)
                        {
                            Connector selfConn = null;
                            Connector linkConn = null;
                            GetPipeLinkedPipeConn(elem, ref linkConn, ref selfConn);
                            if (selfConn != null)
                            {
                                if (selfConn.Origin.DistanceTo(mepCon.m_Connector.Origin) < 0.5)
                                {
                                    continue;
                                }
                            }
                        }

                    }

                    // Mode 2 at the end element: neighbours reached through End connectors are
                    // skipped.
                    if (m_iSelectedWay == 2 && m_endElementId != null)
                    {
                  
                        if (MEPBranch.EleID == m_endElementId)
                        {
                            if (mepCon.m_Connector.ConnectorType == ConnectorType.End)
                            {
                                
                                continue;
                            }
                        }
                    }
                    // Mode 2 once the end is found: no more children are added under the root.
                    if (m_iSelectedWay == 2 && m_bFindEnd && MEPBranch.EleID == m_Branch.EleID)
                    {
                        continue;
                    }
                    Document connDoc = null;
                    Element nextElm = PickRevitModel.GetElementIncludeLink(UIDoc.Document, mepCon.m_Connector.Owner.UniqueId, ref connDoc);
                    // hHasTraveled receives the current node's id just before a child is added, so
                    // a neighbour is skipped once it has itself been a parent.
                    if (nextElm != null && !hHasTraveled.Contains(nextElm.Id))
                    {
                        hHasTraveled.Add(MEPBranch.EleID); 
                        MEPBranchNode branchChildPipe = new MEPBranchNode();
                        branchChildPipe.connSelf = mepCon;
                        branchChildPipe.EleID = nextElm.Id;
                        branchChildPipe.nodeFather = MEPBranch;
                        MEPClassType eType = GetMepClassType(nextElm);
                        branchChildPipe.eTypeSelf = eType;
                        // Pipe-class children carry model data and endpoints. sLinkUniqueID is
                        // filled only when the connector's owner is not nextElm itself, and
                        // ptEndModify starts as the end after ModifyNodeStartEnd has adjusted it.
                        if (eType == MEPClassType.Pipe)
                        {
                            string sLinkUniqueID = "";
                            if (nextElm.UniqueId != mepCon.m_Connector.Owner.UniqueId)
                            {
                                sLinkUniqueID = mepCon.m_Connector.Owner.UniqueId;
                            }

                            MEPModelData pModelData = ConvertUtility.ConvertMEPModelData(UIDoc.Document, linkTransform, nextElm, sLinkUniqueID, null);
                            Vector3D vecTemp = new Vector3D();
                            Point3D ptStart = new Point3D();
                            Point3D ptEnd = new Point3D();
                            pModelData.GetInternalNormal(ref vecTemp, ref ptStart, ref ptEnd);
                            branchChildPipe.ptS = ptStart;
                            branchChildPipe.ptE = ptEnd;
                            branchChildPipe.mepdata = pModelData;
                            ModifyNodeStartEnd(branchChildPipe);
                            branchChildPipe.ptEndModify = branchChildPipe.ptE;
                        }
                        List<MEPBranchNode> lstMEPData = MEPBranch.lstChild;
                        if (lstMEPData != null && lstMEPData.Count > 0)
                        {
                            MEPBranch.lstChild.Add(branchChildPipe);
                        }
                        else
                        {
                            lstMEPData = new List<MEPBranchNode>();
                            lstMEPData.Add(branchChildPipe);
                            MEPBranch.lstChild = lstMEPData;
                        }
                        
                        // In mode 2, a child of the end node is recorded but not traced further,
                        // so the tree stops one element past the end.
                        if (m_iSelectedWay == 2)
                        {
                            if (m_endElementId != null)
                            {
                                if (MEPBranch.EleID == m_endElementId)
                                {
                                    continue;
                                }
                            }
                        }
                        // The recursion depth equals the length of the traced path.
                        TraverseMEPBranchInner(ref nextElm, linkTransform, branchChildPipe, hHasTraveled);
                    }
                }
                return true;

            }

            return false;
        }

        /// <summary>
        /// Get all connector of the element
        /// </summary>
        /// <param name="elem"></param>
        /// <returns>ConnectorSet class </returns>
        private static ConnectorSet GetAllConnectors(Element elem)
        {
            // Exact runtime type match on Pipe, Duct, CableTray, Conduit, FabricationPart and
            // FamilyInstance, where a FamilyInstance uses its MEPModel. Any other element, or one
            // without a connector manager, gives null.
            ConnectorSet retValue = null;
            if (elem.GetType() == typeof(Pipe))
            {
                Pipe pPipe = (Pipe)elem;
                if ((pPipe.ConnectorManager != null))
                {
                    retValue = pPipe.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(Duct))
            {
                Duct pDuct = (Duct)elem;
                if ((pDuct.ConnectorManager != null))
                {
                    retValue = pDuct.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(CableTray))
            {
                CableTray pTray = (CableTray)elem;
                if ((pTray.ConnectorManager != null))
                {
                    retValue = pTray.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(Conduit))
            {
                Conduit pConduit = (Conduit)elem;
                if ((pConduit.ConnectorManager != null))
                {
                    retValue = pConduit.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(FabricationPart))
            {
                FabricationPart pInst = (FabricationPart)elem;
                if ((pInst.ConnectorManager != null))
                {
                    retValue = pInst.ConnectorManager.Connectors;
                }
            }
            else if (elem.GetType() == typeof(FamilyInstance))
            {
                FamilyInstance pInst = (FamilyInstance)elem;
                if ((pInst.MEPModel != null) && (pInst.MEPModel.ConnectorManager != null))
                {
                    retValue = pInst.MEPModel.ConnectorManager.Connectors;
                }
            }
            return retValue;
        }
        private static bool GetPhysicalConnectors(ConnectorSet inConns, Transform linkTransform, List<MEPConnector> retConnectors)
        {
            // Keeps End, Curve and Logical connectors, wrapping each with the link transform.
            // Returns true when the list is non-empty afterwards, which also counts entries the
            // caller already had.
            if (null != inConns)
            {
                foreach (Connector conn in inConns)
                {
                    if (conn.ConnectorType == ConnectorType.End || conn.ConnectorType == ConnectorType.Curve
                        || conn.ConnectorType == ConnectorType.Logical)
                    {
                        retConnectors.Add(new MEPConnector(conn, linkTransform));
                    }
                }
            }

            return (retConnectors.Count > 0);
        }
        private static bool GetPhysicalConnectors(Element elem, Transform linkTransform, List<MEPConnector> retConnectors)
        {
            ConnectorSet conns = GetAllConnectors(elem);
            // A null connector set returns false without touching the list.
            if (null == conns) { return false; }

            return GetPhysicalConnectors(conns, linkTransform, retConnectors);
        }

        /// <summary>
        /// Find the Linked conn from 
        /// </summary>
        /// <param name="inConn"> The connector needing find</param>
        /// <param name="retConnectors">the returned connector</param>
        /// <returns>successful or not </returns>
        private static bool GetLinkedPhysicalConnectors(Connector inConn, List<Connector> retConnectors)
        {
            const bool bConnected = true;
            // Clears the list first, then keeps End, Curve or Logical connectors from AllRefs
            // whose owner differs from inConn's owner, compared by UniqueId. An unconnected
            // connector returns false.
            retConnectors.Clear();
            if (inConn.IsConnected == bConnected)
            {

                foreach (Connector conn in inConn.AllRefs)
                {
                    if (null != conn && (conn.Owner.UniqueId != inConn.Owner.UniqueId) &&
                        (conn.ConnectorType == ConnectorType.End || conn.ConnectorType == ConnectorType.Curve
                        || conn.ConnectorType == ConnectorType.Logical))
                    {
                        retConnectors.Add(conn);
                    }
                }
                return (retConnectors.Count > 0);
            }
            return false;
        }
        private static bool GetLinkedPhysicalConnectors(Connector inConn, Transform linkTransform, List<MEPConnector> retConnectors)
        {
            // Same rules as the overload above, with each match wrapped together with
            // linkTransform.
            const bool bConnected = true;
            retConnectors.Clear();
            if (inConn.IsConnected == bConnected)
            {

                foreach (Connector conn in inConn.AllRefs)
                {
                    if (null != conn && (conn.Owner.UniqueId != inConn.Owner.UniqueId) &&
                        (conn.ConnectorType == ConnectorType.End || conn.ConnectorType == ConnectorType.Curve
                        || conn.ConnectorType == ConnectorType.Logical))
                    {
                        retConnectors.Add(new MEPConnector(conn, linkTransform));
                    }
                }
                return (retConnectors.Count > 0);
            }
            return false;
        }
        private static MEPClassType GetMepClassType(Element elem)
        {
            // Maps category to class: MEP curves to Pipe; equipment, accessories and devices to
            // DevAccessory; duct terminals to Terminal; and fitting family instances whose family
            // part type is TapAdjustable, Transition, Union or Cap to Connecter. Every other
            // fitting, and any element without a category, falls through to PipeFitting.
            if ((elem.Category != null) && (elem.Category.Id != null))
            {

                //Map of Category Id to SHNetworks_Settings.xml category names.
                BuiltInCategory builtCategory = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(elem.Category.Id);
                if ((long)builtCategory == (long)BuiltInCategory.OST_PipeCurves || (long)builtCategory == (long)BuiltInCategory.OST_DuctCurves
                    || (long)builtCategory == (long)BuiltInCategory.OST_CableTray
                    || (long)builtCategory == (long)BuiltInCategory.OST_Conduit
                    || (long)builtCategory == (long)BuiltInCategory.OST_FabricationPipework
                    || (long)builtCategory == (long)BuiltInCategory.OST_FabricationDuctwork)
                {
                    return MEPClassType.Pipe;
                }
                else if ((long)builtCategory == (long)BuiltInCategory.OST_PipeAccessory || (long)builtCategory == (long)BuiltInCategory.OST_DuctAccessory
                    || (long)builtCategory == (long)BuiltInCategory.OST_MechanicalEquipment
                    || (long)builtCategory == (long)BuiltInCategory.OST_Sprinklers
                    || (long)builtCategory == (long)BuiltInCategory.OST_PlumbingFixtures
                    || (long)builtCategory == (long)BuiltInCategory.OST_ElectricalEquipment
                    || (long)builtCategory == (long)BuiltInCategory.OST_ElectricalFixtures
                    || (long)builtCategory == (long)BuiltInCategory.OST_LightingDevices
                    || (long)builtCategory == (long)BuiltInCategory.OST_SecurityDevices
                    || (long)builtCategory == (long)BuiltInCategory.OST_FireAlarmDevices
                    || (long)builtCategory == (long)BuiltInCategory.OST_DataDevices
                    || (long)builtCategory == (long)BuiltInCategory.OST_CommunicationDevices)
                {
                    return MEPClassType.DevAccessory;
                }
                else if ((long)builtCategory == (long)BuiltInCategory.OST_DuctTerminal)
                {
                    return MEPClassType.Terminal;
                }
                else if ((long)builtCategory == (long)BuiltInCategory.OST_CableTrayFitting ||
                    (long)builtCategory == (long)BuiltInCategory.OST_DuctFitting ||
                    (long)builtCategory == (long)BuiltInCategory.OST_PipeFitting)
                {
                    if (elem.GetType() == typeof(FamilyInstance))
                    {
                        PartType typePart = SHRevitCommon.GetFamilySubType(((FamilyInstance)elem).Symbol.Family);
                      
                        if (typePart == PartType.TapAdjustable || typePart == PartType.Transition||
                            typePart == PartType.Union || typePart == PartType.Cap)
                        {
                            return MEPClassType.Connecter;
                        }
                    }
                }
            }
            return MEPClassType.PipeFitting;
        }
        private static Element GetEleByElementIdentify(ElementIdentify uniqueID, ref Document ownDoc, ref Transform linkTransform)
        {
            // Resolves an identifier against m_document or a link. A missing link instance, or a
            // link whose document is not available, gives null with ownDoc unchanged.
            // linkTransform is the identity except for a resolved link.
            Element pMEPEle = null;
            linkTransform = Transform.Identity;
            
            if (uniqueID.IsFromLinked())
            {
                RevitLinkInstance link = (RevitLinkInstance)m_document.GetElement(uniqueID.LinkInstanceID);
                if (link != null)
                {
                    Document linkDocument = link.GetLinkDocument();
                    if (linkDocument == null)
                    {
                        return null;
                    }
                    pMEPEle = linkDocument.GetElement(uniqueID.Id);
                    ownDoc = linkDocument;
                    linkTransform = link.GetTotalTransform();
                }
            }
            else
            {
                pMEPEle = m_document.GetElement(uniqueID.Id);
                ownDoc = m_document;
            }
            return pMEPEle;
        }
        private static void ModifyCutMainNode()
        {
            // Detaches the first child of the root that hangs on an End connector and is not on
            // the main branch. That child is marked not to arrange, removed from the root, and its
            // father link is cleared.
            if (m_Branch != null)
            {
                List<MEPBranchNode> list = m_Branch.lstChild;
                if (list != null && list.Count > 0)
                {
                    MEPBranchNode nd = null;
                    foreach (MEPBranchNode node in list)
                    {
                        if (node.connSelf.m_Connector.ConnectorType == ConnectorType.End && !node.bMainBranch)
                        {
                            nd = node;
                            break;
                        }
                    }
                    if (nd != null)
                    {
                        nd.bArrange = false;
                        m_Branch.lstChild.Remove(nd);
                        nd.nodeFather = null;
                    }
                }
            }
        }

        private static bool ModifNeedSH() 
        {
            // Walks from m_BranchEnd up to the root. At each ancestor, the child on the path is
            // marked for arranging, and any sibling for which JudgeChildNeedSH returns false is
            // marked not to be arranged. Returns false when there is no end node or it has no
            // father.
            if (m_BranchEnd != null)
            {
                MEPBranchNode ndFather = m_BranchEnd.nodeFather;

                if (ndFather != null)
                {
                    MEPBranchNode cur = ndFather;
                    MEPBranchNode lastCur = m_BranchEnd;
                    while (cur != null)
                    {
                        List<MEPBranchNode> lstNode = cur.lstChild;
                        if (lstNode != null && lstNode.Count > 0)
                        {
                            foreach (MEPBranchNode nd in lstNode)
                            {
                                if (nd == lastCur)
                                {
                                    nd.bArrange = true;
                                    continue;
                                }
                                if (!JudgeChildNeedSH(nd, cur, lastCur))
                                {
                                    nd.bArrange = false;
                                }
                            }
                        }
                        lastCur = cur;
                        cur = cur.nodeFather;
                    }

                    return true;
                }
            }
            return false;
        }
       
        private static bool GetPipeFatherNode(MEPBranchNode nodeCur, ref MEPBranchNode nodePipe)
        {
            // Finds the nearest ancestor of Pipe class, not counting nodeCur itself. Returns false
            // and leaves nodePipe untouched when there is none.
            MEPBranchNode ndFather = nodeCur.nodeFather;
            if (ndFather == null)
            {
                return false;
            }
            MEPBranchNode nd = ndFather;
            while (nd != null)
            {
                if (nd.eTypeSelf == MEPClassType.Pipe)
                {
                    break;
                }
                nd = nd.nodeFather;
            }
            if (nd == null)
            {
                return false;
            }
            nodePipe = nd;
            return true;
        }
        private static bool HilineElement(MEPBranchNode MEPBranch)
        {
            // Pre-order walk that records each node's id and, for nodes with model data, the data
            // and a point. In mode 2 after the end is found, children with bArrange false are
            // skipped together with their whole subtrees.
            if (m_lstId != null)
                m_lstId.Add(MEPBranch.EleID);
            if (MEPBranch == null)
            {
                return false;
            }
            MEPModelData mepData = MEPBranch.mepdata;
            if (mepData != null)
            {
                m_lstData.Add(mepData);
                Point3D ptS = MEPBranch.mepdata.StartPoint;
                Point3D ptE = MEPBranch.mepdata.StartPoint;
                Point3D pt = new Point3D(((ptS.X + ptE.X) / 2), ((ptS.Y + ptE.Y) / 2), ((ptS.Z + ptE.Z) / 2));
                m_lstPt.Add(pt);
            }

            List<MEPBranchNode> list = MEPBranch.lstChild;
            if (list != null && list.Count > 0)
            {

                foreach (MEPBranchNode node in MEPBranch.lstChild)
                {
                    if (m_iSelectedWay == 2 && m_bFindEnd && !node.bArrange)
                    {
                        continue;
                    }

                    HilineElement(node);
                }
            }
            return true;
        }
   
        private static bool FindLinkPipe(Connector inConn, ref List<ElementId> lstId) 
        {
            // Depth-first search from a connector for a Pipe, Duct or CableTray. The owning
            // element is recorded in lstId; a curve element returns true, and any other element
            // continues through its other connected End connectors. Revisited elements and dead
            // ends return false.
            if (inConn == null)
            {
                return false;
            }
            Document doc = null;

            Element ele = PickRevitModel.GetElementIncludeLink(UIDoc.Document, inConn.Owner.UniqueId, ref doc);
            if (ele == null) { return false; }

            if (lstId.Contains(ele.Id))
            {
                return false;
            }
            lstId.Add(ele.Id);

            if (!(ele.GetType() == typeof(Pipe)|| ele.GetType() == typeof(Duct)|| ele.GetType() == typeof(CableTray))) 
            {
                foreach (Connector conn in GetAllConnectors(ele))
                {
                    if (conn.IsConnected)
                    {
                       
                        if (conn.ConnectorType == ConnectorType.End)
                        {
                            if (conn != inConn)
                            {
                                List<Connector> lstConn = new List<Connector>();
                                GetLinkedPhysicalConnectors(conn, lstConn);
                                if (lstConn != null && lstConn.Count > 0)
                                {
                                    foreach (Connector c1 in lstConn)
                                    {
                                        if (c1 == inConn)
                                        {
                                            continue;
                                        }
                                        if (FindLinkPipe(c1, ref lstId))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return false;
            }

            return true;
        
        }

        private static bool GetPipeLinkedPipeConn(Element elePipe, ref Connector inLinked, ref Connector unLinked)
        { 
            // Sorts a curve's connected End connectors. With none, inLinked is the last of exactly
            // two connectors. With one, inLinked is that connector and the result is true. With
            // more, a connector becomes inLinked when some neighbour path through it finds no
            // Pipe, Duct or CableTray, and the others become unLinked. Only the single-link case
            // returns true.
            ConnectorSet pConnectors = new ConnectorSet();
            ConnectorSet pCons = GetAllConnectors(elePipe);

            List<ElementId> lstID = null;
            int iLink = 0;
            foreach (Connector conn in pCons)
            {
                if (conn.IsConnected && conn.ConnectorType == ConnectorType.End)
                {
                    pConnectors.Insert(conn);
                    iLink++;
                }
            }

            if (iLink == 0)
            {
                if (pCons != null && pCons.Size==2)
                {
                    foreach (Connector conn in pCons)
                    {
                        inLinked = conn;
                    }
                }
                return false;
            }
            if (iLink == 1)
            { 
                foreach (Connector conn in pConnectors)
                {
                    inLinked = conn;
                    return true;
                }

                return false;
            }
            if (iLink > 1)
            {
                // lstID is shared across the connectors, so an element already reached from an
                // earlier connector counts as a path that found nothing later on.
                lstID = new List<ElementId>();
                foreach (Connector conn in pConnectors)
                {
                    List<Connector> lstConn = new List<Connector>();
                    GetLinkedPhysicalConnectors(conn, lstConn);
                    if (lstConn != null && lstConn.Count > 0)
                    {
                        foreach (Connector c1 in lstConn)
                        {
                            if (!FindLinkPipe(c1, ref lstID))
                            {
                                inLinked = conn;
                            }
                        }
                    }
                    
                    if (inLinked != conn)
                    {
                        unLinked = conn;
                    }
                }
            }

            return false;
         
        }
        private static bool EleIsEblow(Element elePipe) 
        {


            // True only for a FamilyInstance whose MEPModel is a MechanicalFitting with part type
            // Elbow, and only while m_iSystemType is 0 or 1.
            if ((m_iSystemType != 0)&&(m_iSystemType !=1)) 
            {
                return false;
            }
            FamilyInstance pInst = (FamilyInstance)elePipe;
            if (pInst == null)
            {
                return false;
            }
            Autodesk.Revit.DB.Mechanical.MechanicalFitting pMechFit = pInst.MEPModel as Autodesk.Revit.DB.Mechanical.MechanicalFitting;
            if (pMechFit != null)
            {
                if (pMechFit.PartType == PartType.Elbow)
                {
                    return true;
                }
            }
            return false;
        }
        private static string GetMepSystemName(Element elem)
        {
            // An element that is itself an MEP system returns its own name. A duct returns its
            // mechanical system type name; a pipe returns its piping system type name, or the
            // system name when its system is not a PipingSystem. A duct without a mechanical
            // system, and any other element, gives an empty string, which TraverseMEPBranchInner
            // treats as differing from a non-empty m_strSystem.
            Autodesk.Revit.DB.MEPSystem mepSystem = elem as Autodesk.Revit.DB.MEPSystem;
            if (mepSystem != null)
            {
              return  mepSystem.Name;  
            }
            
            Duct ductElem = elem as Duct;
            if (ductElem != null)
            {
                Autodesk.Revit.DB.Mechanical.MechanicalSystem mepCurveSystem = ductElem.MEPSystem as Autodesk.Revit.DB.Mechanical.MechanicalSystem;

                if (mepCurveSystem != null)
                {
                    Autodesk.Revit.DB.Mechanical.MechanicalSystemType mechSystemType = ductElem.Document.GetElement(mepCurveSystem.GetTypeId()) as Autodesk.Revit.DB.Mechanical.MechanicalSystemType;
                    if (mechSystemType != null)
                    {
                        return mechSystemType.Name;
                    }
                }
            }

            Pipe pipeElem = elem as Pipe;
            if (pipeElem != null)
            {
                Autodesk.Revit.DB.MEPSystem mepSys = pipeElem.MEPSystem;

                Autodesk.Revit.DB.Plumbing.PipingSystem mepPipeSys = mepSys as Autodesk.Revit.DB.Plumbing.PipingSystem;
                if (mepPipeSys != null)
                {
                    Autodesk.Revit.DB.Plumbing.PipingSystemType pipeSystemType = elem.Document.GetElement(mepPipeSys.GetTypeId()) as Autodesk.Revit.DB.Plumbing.PipingSystemType;
                    if (pipeSystemType != null)
                    {
                        return pipeSystemType.Name;
                    }
                }
                else if (mepSys != null)
                {
                    return mepSys.Name;
                }
            }
            return "";
        }
    }
}
