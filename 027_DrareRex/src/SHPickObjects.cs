/*
 * Runs Revit element picks for a single element (host or linked), for groups whose members are
 * given as UniqueId lists, and for groups resolved through IGroupObjects. While a pick runs, mouse
 * and keyboard handlers watch Revit's window and act on the open pick by clicking the finish
 * button, posting Escape or performing an undo. The entry points and handlers share static state:
 * the reaction-mode flags that tell the handlers which pick is running, and bDealedByPlug, which
 * is set when this code itself ended a pick so the pick loops start another round instead of
 * treating it as the user's cancel or finish. Each entry point sets UIDoc, calls Initialize to
 * fill the link-instance and category caches, and calls End on every exit path to clear them. The
 * box-filter helpers collect host or link elements inside an Outline for the active view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Exceptions;
using System.Timers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Attributes;
using UIFrameworkServices;

namespace DrareRex
{
	/// <summary>
	/// 提供选择特定对象的方法
	/// </summary>
	public partial class SHPickObjects
	{
        /// <summary>
        /// 标识是否在TransactionEnd中使用撤销
        /// </summary>
        public static bool bInUodoClicked = false;
        /// <summary>
        /// Lets PickKeyboardEventHandler turn Ctrl+Z into an undo. Initialize resets it to false,
        /// so each entry point saves the caller's value and restores it right after Initialize.
        /// </summary>
        public static bool bCanUndo = false;
        /// <summary>
        /// PickObject replaces the contents of this list with its one result on success. No other
        /// method shown here writes to it.
        /// </summary>
        public static List<Reference> TempPickedObjects = new List<Reference>();
        /// <summary>
        /// 识别当前调用的是一般模式还是组反应模式
        /// </summary>
        static private bool bDoNormalReaction = false;
		/// <summary>
		/// Set by PickGroupSH and PickGroupObjects and cleared when their loops end. The mouse-up
		/// handler only takes its group branch when bDoNormalReaction is false.
		/// </summary>
		static private bool bDoGroupReaction = false;
		/// <summary>
		/// 在组反应模式中表示是仅仅选择一组还是可以选择多组
		/// </summary>
		static private bool bPickSingle = false;

		/// <summary>
		/// 表示当前选择的模式是Revit模型对象还是链接模型对象
		/// </summary>
		static private bool bPickLinked = false;
		/// <summary>
		/// 当用户完成框选或者点选动作之后，设置此标记为真，表示用户操作已经被插件处理了
		/// </summary>
		static private bool bDealedByPlug = false;

		/// <summary>
		/// 设置此变量为真表示鼠标左键已经按下但还没有抬起
		/// </summary>
		static private bool bMouseDown = false;
		/// <summary>
		/// 设置此变量表示用户处于框选模式
		/// </summary>
		static private bool bBoxSelectMode = false;
		/// <summary>
		/// 用于记录起始点框选时的类型
		/// </summary>
		static private bool bCurBoxSelectTypeIsLink = false;
		/// <summary>
		/// 记录鼠标按下的坐标
		/// </summary>
		static private System.Drawing.Point boxStartPt = new System.Drawing.Point();
		/// <summary>
		/// 记录鼠标松开的坐标
		/// </summary>
		static private System.Drawing.Point boxEndPt = new System.Drawing.Point();

		static private System.Drawing.Point MousePt = new System.Drawing.Point();
		/// <summary>
		/// 保存关联的UIDocument
		/// </summary>
		static private UIDocument UIDoc = null;

		/// <summary>
		/// 识别当前的Revit窗口句柄
		/// </summary>
		static private IntPtr RevitHwnd = new IntPtr();

		/// <summary>
		/// 设置一个定时器，用来判断何时需要发送回车，结束对象框选的模式
		/// </summary>
		static private System.Timers.Timer ClickFinishTimer = null;

		/// <summary>
		/// 设置一个定时器，用来判断何时开始发送鼠标松开指令，注意这个定时器的使用只为解决框选模式下的选择问题
		/// </summary>
		static private System.Timers.Timer BoxPickTimer = null;


		/// <summary>
		/// Holds at most one entry: the last left-button-up client location, as a string, and how
		/// many consecutive ups were seen there. An up at a new location clears the dictionary
		/// first. For example, two ups at {X=10,Y=20} give a count of 2, and the second is ignored.
		/// </summary>
		static private Dictionary<string,Int32> PostionCounter = new Dictionary<string,int>();
		/// <summary>
		/// 记录预制件每一部分的索引，以得到正确的最小边界盒
		/// </summary>
		static private int NumOfFabParts = -1;

        /// <summary>
        /// Ids of RevitLinkInstance elements whose link document is loaded and whose path ends in
        /// ".rvt" or ".RVT". Initialize fills it and End empties it. PickObject reads its emptiness
        /// to turn off linked picking, and the 3D ray test treats hits on these ids as link hits.
        /// </summary>
        static private HashSet<Int64> LinkInstanceIdCache = new HashSet<long>();
        /// <summary>
        /// Ids of every element in the category that Initialize collects by its numeric
        /// BuiltInCategory value. The 3D ray test accepts a nearest hit on any of these ids.
        /// </summary>
        static private HashSet<Int64> OtherFilterIDCache = new HashSet<long>();
        /// <summary>
        /// Cleared by Initialize and End. Nothing else in this code reads or fills it.
        /// </summary>
        static private Dictionary<Int64, KeyValuePair<double, double>> PlaneViewRangeCache = new Dictionary<long, KeyValuePair<double, double>>();
        /// <summary>
        /// FilterNonLinkElementsInBoxOfCurrentView declares a local of the same name that hides
        /// this field. Nothing in this code assigns the field, so it stays null here.
        /// </summary>
        static private ElementMulticategoryFilter ExcludeCatFilter = null;
        /// <summary>
        /// Cleared together with the other caches in Initialize and End.
        /// </summary>
        static private Dictionary<Int64, KeyValuePair<XYZ,List<CurveLoop>>> ViewCurveLoopCache = new Dictionary<long, KeyValuePair<XYZ,List<CurveLoop>>>();

		/// <summary>
		/// 功能接口：单个选择（Revit模型或者链接模型）
		/// </summary>
		/// <param name="uidoc"></param>
		/// <param name="statusPrompt"></param>
		/// <param name="inMainFilter"></param>
		/// <param name="inLinkFilter"></param>
		/// <returns></returns>
		public static Reference PickObject(UIDocument uidoc, string statusPrompt, ISelectionFilter inMainFilter, ISelectionFilter inLinkFilter)
        {
            // Stays null until Selection.PickObject returns a reference. A pick that this code
            // cancelled leaves it null, which sends the loop around again.
            Reference r = null;
            Exception e = null;
            // The normal-reaction flag makes the mouse handlers track drags during this pick, and
            // the group flag is cleared so the group branch stays inactive.
            bDoNormalReaction = true;
            bDoGroupReaction = false;
            bPickSingle = false;
            UIDoc = uidoc;

            // The window handle is fetched once and kept for later calls. The mouse handlers
            // compare it with the foreground window before they react.
            if (RevitHwnd == IntPtr.Zero)
            {
                RevitHwnd = User32._revit_window_handle;
            }
            // Initialize resets bCanUndo, so the caller's value is carried across the call here.
            bool bOldUndo = bCanUndo;
            Initialize();
            bCanUndo = bOldUndo;

            // The caller's filters, which may be null, are passed into the wrapper filters used
            // for host and linked picks.
            ISelectionFilter newFilter = new PickMainSelectionFilter(inMainFilter);
            ISelectionFilter newLinkFilter = new PickLinkedSelectionFilter(inLinkFilter);
            r = null;

            // With no loaded .rvt link, normal reaction is switched off, so drags never switch the
            // pick to linked mode and only host elements are offered.
            if (LinkInstanceIdCache.Count == 0)
            {
                bDoNormalReaction = false;
                bPickLinked = false;
            }
			try
            {
				// Each round opens one Revit pick. It ends when a reference comes back. A cancel
				// that this code caused starts another round, possibly in the other mode after the
				// mouse-up handler has flipped bPickLinked.
				while (true)
				{
					// Cleared before each pick so that, when it ends, a cancel by the user can be
					// told apart from one caused by ClickFinish or the timers.
					bDealedByPlug = false;
					if (bPickLinked)
					{
                        try
                        {
                            // Picks an element inside a linked model. The returned reference
                            // carries both the link instance id and the linked element id.
                            r = UIDoc.Selection.PickObject(ObjectType.LinkedElement, newLinkFilter, statusPrompt);
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            // A cancel counts as the user's own only when no code here set
                            // bDealedByPlug during the pick. In that case it propagates to the
                            // caller.
                            if (!bDealedByPlug)
                            {
                                throw;
                            }
                        }
                        // After a swallowed cancel, r is still null, so the loop opens the next
                        // pick.
                        if (r != null)
                        {
                            bDoNormalReaction = false;
							break;
						}
					}
					else
					{
                        try
                        {
                            // Host-model pick, used while bPickLinked is false, including all
                            // picks when no link is loaded.
                            r = UIDoc.Selection.PickObject(ObjectType.Element, newFilter, statusPrompt);
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            if (!bDealedByPlug)
                            {
                                throw;
                            }
                        }
						if (r != null)
						{
                            bDoNormalReaction = false;
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
                // Every failure path, including a user cancel, clears the caches and turns off
                // normal reaction before the exception goes on to the caller, so the handlers stop
                // reacting.
                e = ex;
				End();
                bDoNormalReaction = false;
                throw e;
			}
			// On success the caches are cleared, and TempPickedObjects then holds exactly this one
			// reference.
			End();
			TempPickedObjects.Clear();
			TempPickedObjects.Add(r);
			return r;
		}

		/// <summary>
		/// 功能接口：分组选择（Revit模型对象）
		/// </summary>
		/// <param name="bPickSingle"></param>
		/// <param name="uidoc"></param>
		/// <param name="statusPrompt"></param>
		/// <param name="inMainFilter"></param>
		/// <param name="assemblyIDList"></param>
		/// <param name="inPreSelected"></param>
		/// <returns></returns>

        public static IList<Reference> PickGroupSH([MarshalAs(UnmanagedType.U1)] bool bPickSingle, UIDocument uidoc, string statusPrompt, ISelectionFilter inMainFilter, List<List<string>> assemblyIDList, IList<Reference> inPreSelected)
        {
            // Multi-select of host elements in which picking one member of a listed group
            // pre-selects the whole group, and deselecting one member drops the whole group. Each
            // round re-opens PickObjects with the current selection expanded by group. A round
            // that ends without this code clicking finish (or, in single mode, any non-empty
            // round) returns the selection. A user cancel propagates as an exception.
            Exception ex = null;
            bDoNormalReaction = false;
            bDoGroupReaction = true;
            // The parameter has the same name as the static field, so the field must be written
            // with the class prefix for the mouse handlers to see it.
            SHPickObjects.bPickSingle = bPickSingle;
            UIDoc = uidoc;
            bool bOldUndo = bCanUndo;
            Initialize();
            bCanUndo = bOldUndo;

            ISelectionFilter isfMainFilter = inMainFilter;
            // A null filter is replaced by the wrapper filter built with a null inner filter, so
            // PickObjects always gets a filter object.
            if (inMainFilter == null)
            {
                isfMainFilter = new PickMainSelectionFilter(null);
            }

            // Maps each UniqueId to its group's member list, and all ids of one input list share
            // that list. An id listed in more than one group keeps the first group. For example,
            // [A,B] then [B,C] gives A→[A,B], B→[A,B] and C→[B,C].
            Dictionary<string, List<string>> uidDictionary = new Dictionary<string, List<string>>();
            if (assemblyIDList != null)
            {
                foreach (List<string> inList in assemblyIDList)
                {
                    // Empty input lists add nothing.
                    if (inList.Count > 0)
                    {
                        List<string> newlist = new List<string>();
                        newlist.AddRange(inList);
                        foreach (string uid in newlist)
                        {
                            if (!uidDictionary.ContainsKey(uid))
                                uidDictionary.Add(uid, newlist);
                        }
                    }
                }
            }

            // Caches the References built for group members by UniqueId, so later rounds add the
            // same Reference object instead of building a new one.
            Dictionary<string, Reference> newReferenceDict = new Dictionary<string, Reference>();
            // idMapUid and uidMapId form a two-way map between host element id values and
            // UniqueIds. They are filled lazily as elements are first met.
            Dictionary<Int64, string> idMapUid = new Dictionary<Int64, string>();
            Dictionary<string, Int64> uidMapId = new Dictionary<string, Int64>();
            List<Reference> prevPickedRefs = new List<Reference>();
            // The selection carried between rounds, keyed by host element id. It is seeded from
            // inPreSelected; references with a valid LinkedElementId (linked elements) are
            // dropped, and the first reference wins for a repeated id.
            Dictionary<Int64, Reference> lastInPreSelected = new Dictionary<Int64, Reference>();
            if (inPreSelected != null
                && inPreSelected.Count > 0)
            {
                foreach (Reference re in inPreSelected)
                {
                    if (re.LinkedElementId.GetValue() < 0)
                    {
                        Int64 IdValue = re.ElementId.GetValue();
                        if (!lastInPreSelected.ContainsKey(IdValue))
                            lastInPreSelected.Add(IdValue, re);
                    }
                }
            }

            Reference r = null;
            try
            {
                while (true)
                {
                    bDealedByPlug = false;
                    // The pre-selection for this round is rebuilt from scratch out of
                    // lastInPreSelected plus its group members.
                    prevPickedRefs.Clear();
                    foreach (KeyValuePair<Int64, Reference> refPair in lastInPreSelected)
                    {
                        r = refPair.Value;
                        Int64 key = refPair.Key;
                        if (!prevPickedRefs.Contains(refPair.Value))
                        {
                            prevPickedRefs.Add(r);
                            // On first sight of an id, its UniqueId is looked up. If the element
                            // no longer exists, its reference stays in the pre-selection but gets
                            // no group expansion.
                            if (!idMapUid.ContainsKey(key))
                            {
                                Element element = UIDoc.Document.GetElement(r.ElementId);
                                if (element != null)
                                {
                                    idMapUid.Add(key, element.UniqueId);
                                    uidMapId.Add(element.UniqueId, key);
                                }
                                else
                                    continue;
                            }
                            string uid = idMapUid[key];
                            // Adds each group member that resolves in the document and is not
                            // already selected. Members already in lastInPreSelected are skipped
                            // because their own entry adds them.
                            if (uidDictionary.ContainsKey(uid))
                            {
                                foreach (string uidMember in uidDictionary[uid])
                                {
                                    if (!uidMapId.ContainsKey(uidMember))
                                    {
                                        Element referenceTarget = UIDoc.Document.GetElement(uidMember);
                                        if (referenceTarget != null)
                                        {
                                            Int64 others = referenceTarget.Id.GetValue();
                                            idMapUid.Add(others, uidMember);
                                            uidMapId.Add(uidMember, others);
                                        }
                                        else
                                            continue;
                                    }
                                    if (!lastInPreSelected.ContainsKey(uidMapId[uidMember]))
                                    {
                                        if (!newReferenceDict.ContainsKey(uidMember))
                                        {
                                            Element lnkElment = UIDoc.Document.GetElement(uidMember);
                                            newReferenceDict.Add(uidMember, new Reference(lnkElment));
                                        }
                                        prevPickedRefs.Add(newReferenceDict[uidMember]);
                                    }
                                }
                            }
                        }
                    }

                    // In single mode, exactly one pre-selected reference ends the loop at once
                    // without opening a pick. With more than one, a 20 ms finish timer is armed so
                    // that ClickFinish presses finish on the pick opened next, and the whole
                    // pre-selected group is accepted.
                    if (bPickSingle)
                    {
                        if (prevPickedRefs.Count == 1)
                        {
                            bDoGroupReaction = false;
                            break;
                        }
                        if (prevPickedRefs.Count > 1)
                        {
                            EnableFinishTimer(20);
                        }
                    }
                    IList<Reference> pickedRefs = null;
                    // Opens Revit's multi-pick with prevPickedRefs pre-selected and returns the
                    // set the user ends with.
                    pickedRefs = UIDoc.Selection.PickObjects(ObjectType.Element, isfMainFilter, statusPrompt, prevPickedRefs);
                    List<long> newUnPickedElementIdList = new List<long>();
                    // Collects pre-selected host ids missing from the result, that is, the
                    // elements the user deselected in this round.
                    foreach (Reference preReference in prevPickedRefs)
                    {
                        if (preReference.LinkedElementId.GetValue() >= 0)
                            continue;
                        bool exist = false;
                        Int64 preId = preReference.ElementId.GetValue();
                        foreach (Reference newReference in pickedRefs)
                        {
                            if (newReference.ElementId.GetValue() == preId)
                            {
                                exist = true;
                                break;
                            }
                        }
                        if (!exist)
                        {
                            newUnPickedElementIdList.Add(preId);
                        }
                    }
                    // Every resolved member of a deselected element's group is collected for
                    // exclusion. checkedUniqueIDs stops a group from being walked again. For
                    // example, with group [A,B,C], deselecting B excludes A, B and C, even though
                    // A and C stay picked.
                    List<Int64> uidDictionaryKeys = new List<Int64>();
                    HashSet<string> checkedUniqueIDs = new HashSet<string>();
                    foreach (Int64 excludeElementId in newUnPickedElementIdList)
                    {
                        if (!idMapUid.ContainsKey(excludeElementId))
                            continue;
                        string key = idMapUid[excludeElementId];
                        if (checkedUniqueIDs.Contains(key))
                            continue;
                        key = idMapUid[excludeElementId];
                        if (uidDictionary.ContainsKey(key))
                        {
                            foreach (string memberId in uidDictionary[key])
                            {
                                if (!uidMapId.ContainsKey(memberId))
                                    continue;
                                Int64 elementID = uidMapId[memberId];
                                uidDictionaryKeys.Add(elementID);
                                checkedUniqueIDs.Add(memberId);
                            }
                        }
                    }
                    // The next selection is the pick result minus linked references and minus the
                    // excluded group ids.
                    lastInPreSelected.Clear();
                    foreach (Reference rRef in pickedRefs)
                    {
                        if (rRef.LinkedElementId.GetValue() >= 0)
                            continue;
                        Int64 objId = rRef.ElementId.GetValue();
                        if (uidDictionaryKeys.Contains(objId))
                            continue;

                        lastInPreSelected.Add(objId, rRef);
                    }
                    // With an empty pre-selection, another round always follows, so the first
                    // picks are shown expanded. Otherwise the loop goes on only in multi mode when
                    // this code clicked finish (for example after a mouse-up), and a finish by the
                    // user or by the keyboard handler ends it.
                    if ((bDealedByPlug || prevPickedRefs.Count <= 0)
                        && (!bPickSingle || prevPickedRefs.Count <= 0))
                    {
                        continue;
                    }
                    bDoGroupReaction = false;
                    break;
                }
            }
            catch (Exception exception)
            {
                // Any exception, including a cancel from PickObjects, clears the caches and the
                // group flag before it is rethrown.
                ex = exception;
                End();
                bDoGroupReaction = false;
                throw ex;
            }
            List<Reference> newList = new List<Reference>();
            foreach (KeyValuePair<Int64, Reference> value in lastInPreSelected)
            {
                // Null references are left out.
                if (value.Value != null)
                    newList.Add(value.Value);
            }
            End();
            return newList;
        }

        /// <summary>
        /// Same round-based loop as PickGroupSH, but group expansion comes from
        /// groupObjectsInterface.GetGroupObjects, which gets the picked host id values and returns
        /// the ids of the full selection. A null interface returns null before any state is
        /// touched.
        /// </summary>
        public static IList<Reference> PickGroupObjects([MarshalAs(UnmanagedType.U1)] bool bPickSingle, UIDocument uidoc, string statusPrompt, IGroupObjects groupObjectsInterface, ISelectionFilter inMainFilter, IList<Reference> inPreSelected)
        {
            Exception ex = null;
            if (groupObjectsInterface == null)
                return null;
            bDoNormalReaction = false;
            bDoGroupReaction = true;
            SHPickObjects.bPickSingle = bPickSingle;
            UIDoc = uidoc;
            bool bOldUndo = bCanUndo;
            Initialize();
            bCanUndo = bOldUndo;
            
            ISelectionFilter mainFilter = inMainFilter;
            if (inMainFilter == null)
            {
                mainFilter = new PickMainSelectionFilter(null);
            }
            Dictionary<Int64, Reference> newReferenceDict = new Dictionary<Int64, Reference>();
            List<Reference> prevPickedRefs = new List<Reference>();
            Dictionary<Int64, Reference> lastInPreSelected = new Dictionary<Int64, Reference>();
            if (inPreSelected != null
                && inPreSelected.Count > 0)
            {
                foreach (Reference re in inPreSelected)
                {
                    if (re.LinkedElementId.GetValue() < 0)
                    {
                        Int64 IdValue = re.ElementId.GetValue();
                        if (!lastInPreSelected.ContainsKey(IdValue))
                            lastInPreSelected.Add(IdValue, re);
                    }
                }
            }

            try
            {
                while (true)
                {
                    bDealedByPlug = false;
                    prevPickedRefs.Clear();
                    foreach (KeyValuePair<Int64, Reference> refPair in lastInPreSelected)
                    {
                        if (!prevPickedRefs.Contains(refPair.Value))
                            prevPickedRefs.Add(refPair.Value);
                    }
                    if (bPickSingle)
                    {
                        if (prevPickedRefs.Count == 1)
                        {
                            bDoGroupReaction = false;
                            break;
                        }
                        if (prevPickedRefs.Count > 1)
                        {
                            EnableFinishTimer(20);
                        }
                    }
                    IList<Reference> list = null;
                    list = UIDoc.Selection.PickObjects(ObjectType.Element, mainFilter, statusPrompt, prevPickedRefs);
                    // b stays true only if the pick returned the same number of references as
                    // before and every host id was already selected. In that case
                    // lastInPreSelected is kept. For example, a previous set {10,11} and a result
                    // {10,11,12} make b false, and the interface gets [10,11,12].
                    bool b = list.Count == lastInPreSelected.Count;
                    List<long> checkList = new List<long>();
                    foreach (Reference r in list)
                    {
                        if (r.LinkedElementId.GetValue() < 0)
                        {
                            Int64 Id = r.ElementId.GetValue();
                            checkList.Add(Id);
                            if (b)
                                b = lastInPreSelected.ContainsKey(Id);
                        }
                    }
                    if (!b)
                    {
                        // The interface's result fully replaces the selection carried into the
                        // next round, with repeated ids added once.
                        IList<Int64> groupObjectIds = groupObjectsInterface.GetGroupObjects(checkList);
                        lastInPreSelected.Clear();
                        foreach (Int64 others in groupObjectIds)
                        {
                            // References for returned ids are built once and reused in later
                            // rounds.
                            if (!newReferenceDict.ContainsKey(others))
                            {
                                Element referenceTarget = UIDoc.Document.GetElement(ElemId.Create(others));
                                newReferenceDict.Add(others, new Reference(referenceTarget));
                            }
                            Reference othersRef = newReferenceDict[others];
                            if (!lastInPreSelected.ContainsKey(others))
                                lastInPreSelected.Add(others, othersRef);
                        }
                    }
                    // Same rule for continuing as in PickGroupSH: an empty pre-selection always
                    // repeats the round; otherwise only a finish clicked by this code in multi
                    // mode does.
                    if ((bDealedByPlug || prevPickedRefs.Count <= 0)
                        && (!bPickSingle || prevPickedRefs.Count <= 0))
                    {
                        continue;
                    }
                    bDoGroupReaction = false;
                    break;
                }
            }
            catch (Exception exception)
            {
                ex = exception;
                End();
                bDoGroupReaction = false;
                throw ex;
            }
            // The result is the last selection that was expanded or kept, in the dictionary's
            // enumeration order.
            List<Reference> newList = new List<Reference>();
            foreach (KeyValuePair<Int64, Reference> value in lastInPreSelected)
            {
                newList.Add(value.Value);
            }
            End();
            return newList;
        }

        /// <summary>
        /// Acts only while a pick runs and Revit's window is in the foreground. It marks the button
        /// as down. For a single left click, if this code has not already ended the pick, it
        /// records the cursor's screen position as the start of a possible drag.
        /// </summary>
        public static void PickMouseDownEventHandler(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (bDoNormalReaction||bDoGroupReaction)
			{
				if (RevitHwnd != IntPtr.Zero)
				{
					IntPtr foregroundWindow = User32.GetForegroundWindow();
					if (foregroundWindow.ToInt32() != ((IntPtr)RevitHwnd).ToInt32())
					{
						return;
					}
				}
				bMouseDown = true;
				// Only a single left click sets the drag start, so double clicks and other buttons
				// leave the previous start point in place.
				if (!bDealedByPlug&&e.Button == MouseButtons.Left && e.Clicks == 1)
				{
					boxStartPt = Cursor.Position;
				}
			}
		}

		/// <summary>
		/// 处理鼠标松开事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public static void PickMouseUpEventHandler(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// In normal mode, a left-up is a plain click unless the cursor moved 5 pixels or more
			// on either axis. For example, (100,100) to (103,98) is a click, and (100,100) to
			// (140,100) is a drag. A drag arms a 50 ms finish timer, and the resulting cancel
			// makes PickObject re-open the pick in the switched mode.
			if (bDoNormalReaction)
			{
				if (RevitHwnd != IntPtr.Zero)
				{
					IntPtr foregroundWindow = User32.GetForegroundWindow();
					if (foregroundWindow.ToInt32() != ((IntPtr)RevitHwnd).ToInt32())
					{
						return;
					}
				}
				// Only an up that follows a tracked down counts. The flag is cleared so a stray
				// second up does nothing.
				if (bMouseDown)
				{
					bMouseDown = false;
					if (!bDealedByPlug//插件未处理过
						&& e.Button == MouseButtons.Left//左键
						&& e.Clicks == 1)//单击
					{
						boxEndPt = Cursor.Position;
						if (!bPickSingle)//不是单选
						{
							if (Math.Abs(boxEndPt.X - boxStartPt.X) < 5 && Math.Abs(boxEndPt.Y - boxStartPt.Y) < 5)
							{
								bBoxSelectMode = false;
							}
							else
							{
								// Records the host/linked mode that was in effect when this drag
								// happened, before it is switched.
								bCurBoxSelectTypeIsLink = bPickLinked;
								bBoxSelectMode = true;

								EnableFinishTimer(50);
								// Exact runtime type check. In views other than ViewPlan and
								// ViewSection, each drag toggles linked mode. In those two view
								// types a drag only switches from host to linked and never back.
								if (UIDoc.ActiveView.GetType() != typeof(ViewPlan) &&
									UIDoc.ActiveView.GetType() != typeof(ViewSection))
								{
									bPickLinked = !bPickLinked;
								}
								else
								{
									if (!bPickLinked)//如果本来没有选链接本次切换了之后选择链接的状态
									{
										bPickLinked = !bPickLinked;
									}
								}
							}
						}
					}
				}
			}
			else if (bDoGroupReaction)
			{
				// The group branch runs for any group pick. The handle is fetched here if no other
				// path has set it yet.
				if (RevitHwnd == IntPtr.Zero)
				{
					RevitHwnd = User32._revit_window_handle;
				}
				IntPtr foregroundWindow2 = User32.GetForegroundWindow();
				if (foregroundWindow2.ToInt32() == ((IntPtr)RevitHwnd).ToInt32())
				{
					bool mouseDown = bMouseDown;
					bMouseDown = false;
					if (e.Button == MouseButtons.Left && e.Clicks == 1)
					{
                        // Counts ups by client location so that repeated ups at the same position
                        // finish the round only once.
                        string posKey = e.Location.ToString();
                        if (PostionCounter.ContainsKey(posKey))
                        {
                            Int32 posValue = PostionCounter[posKey];
                            posValue = posValue + 1;
                            PostionCounter[posKey] = posValue;
                        }
                        else
                        {
                            PostionCounter.Clear();
                            PostionCounter.Add(posKey, 1);
                        }
                        if (PostionCounter[posKey] <= 1)
                        {
							// The window tree is rebuilt on every handled up, so button bounds
							// follow the current layout.
							WindowTreeBuilder windowTreeBuilder = new WindowTreeBuilder(RevitHwnd);
							windowTreeBuilder.BuildAllWindowsTree();
							WindowTreeNode windowleveLlst = new WindowTreeNode();
							MyFunc.FindFinishButtonNode(windowTreeBuilder.RootNode, ref windowleveLlst);
							WindowTreeNode windowTreeNode2 = new WindowTreeNode();
							MyFunc.FindCancelButtonNode(windowTreeBuilder.RootNode, ref windowTreeNode2);
							// Ups inside the finish or cancel button rectangles are left to
							// Revit's own handling of those buttons.
							if (e.Location.X <= windowleveLlst.WindowRec.right && e.Location.X >= windowleveLlst.WindowRec.left && e.Location.Y >= windowleveLlst.WindowRec.top && e.Location.Y <= windowleveLlst.WindowRec.bottom)
							{
								return;
							}
							if (e.Location.X <= windowTreeNode2.WindowRec.right && e.Location.X >= windowTreeNode2.WindowRec.left && e.Location.Y >= windowTreeNode2.WindowRec.top && e.Location.Y <= windowTreeNode2.WindowRec.bottom)
							{
								return;
							}
							// In multi mode, an up at any position other than the drag start (with
							// no pixel tolerance) arms a 50 ms finish timer instead of finishing
							// at once.
							if (mouseDown&&!bPickSingle)
                            {
                                boxEndPt = Cursor.Position;
                                if (!boxEndPt.Equals(boxStartPt))
                                {
                                    EnableFinishTimer(50);
                                    return;
                                }
                            }
                            // A plain click finishes the current PickObjects round, so the group
                            // loop expands the new selection and opens the next round.
                            ClickFinish();
                        }
                    }
				}
			}
		}

		/// <summary>
		/// 处理键盘事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoOptimization)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool PickKeyboardEventHandler(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter or Space presses finish and then clears bDealedByPlug, so the pick loops treat
			// this as the user's own finish and return. These handled cases return false, and
			// every other key returns true.
			if (e.KeyCode == System.Windows.Forms.Keys.Return || e.KeyCode == System.Windows.Forms.Keys.Space)
			{
				ClickFinish();
				bDealedByPlug = false;
                return false;
			}
			else
			{
                // Reset on every other key, so bInUodoClicked is true only right after a handled
                // Ctrl+Z.
                bInUodoClicked = false;
				// Needs bCanUndo and the Control key held. An Escape key-up is posted to Revit and
				// one undo step runs through the quick access toolbar service. Clearing
				// bDealedByPlug afterwards makes the resulting cancel propagate as the user's.
				if (bCanUndo && e.KeyCode == System.Windows.Forms.Keys.Z && User32.IsKeyDown((int)System.Windows.Forms.Keys.ControlKey))
				{
                    SendKeyUpESC();
                    QuickAccessToolBarService.performMultipleUndoRedoOperations(true, 1);
                    bDealedByPlug = false;
                    bInUodoClicked = true;
                    return false;
                }
            }
            return true;
		}

		/// <summary>
		/// 发送回车事件
		/// </summary>
		private static void ClickFinish()
		{
			// Builds Revit's window tree on each call to find the finish button. When none is
			// found, nothing is sent and bDealedByPlug is left as it was.
			if (RevitHwnd == IntPtr.Zero)
			{
				RevitHwnd = User32._revit_window_handle;
			}
            WindowTreeBuilder windowTreeBuilder = new WindowTreeBuilder(RevitHwnd);
            windowTreeBuilder.BuildAllWindowsTree();
            WindowTreeNode windowleveLlst = new WindowTreeNode();
            MyFunc.FindFinishButtonNode(windowTreeBuilder.RootNode, ref windowleveLlst);
            IntPtr hwnd = windowleveLlst.Hwnd;
            if (hwnd != IntPtr.Zero)
			{
				// Set before the synchronous BM_CLICK, so the flag is already true when the pick
				// call returns into a loop.
				bDealedByPlug = true;
				int word = User32.BM_CLICK;
				IntPtr xl = new IntPtr();
				User32.SendMessage(hwnd, word, xl, xl);
			}
		}

		/// <summary>
		/// 发送ESC
		/// </summary>
		private static void SendKeyUpESC()
		{
			if (RevitHwnd == IntPtr.Zero)
			{
				RevitHwnd = User32._revit_window_handle;
			}
			// The flag is set before the asynchronous PostMessage, so the Escape it queues is
			// already attributed to this code when the pick sees it.
			bDealedByPlug = true;
			IntPtr bitVector = new IntPtr(SHRevitCommon.ESCKEY);
			User32.PostMessage(RevitHwnd, User32.WM_KEYUP, bitVector, IntPtr.Zero);
        }
        /// <summary>
        /// 发送ESC
        /// </summary>
        private static void SendKeyDownESC()
        {
            if (RevitHwnd == IntPtr.Zero)
            {
                RevitHwnd = User32._revit_window_handle;
            }
            // Same ordering as the key-up variant: the flag is set first, then a WM_KEYDOWN for
            // Escape is queued to Revit's window.
            bDealedByPlug = true;
            IntPtr bitVector = new IntPtr(SHRevitCommon.ESCKEY);
            User32.PostMessage(RevitHwnd, User32.WM_KEYDOWN, bitVector, IntPtr.Zero);
        }
        /// <summary>
        /// 发送撤销指令
        /// </summary>
        private static void SendUndo()
        {
            // Performs exactly one undo step through the quick access toolbar service.
            QuickAccessToolBarService.performMultipleUndoRedoOperations(true, 1);
            return;
        }

        /// <summary>
        /// 获得当前的UIView
        /// </summary>
        /// <param name="uidoc"></param>
        /// <returns></returns>
        private static Autodesk.Revit.UI.UIView GetActiveUiView(UIDocument uidoc)
		{
			// Returns null when the document has no active view, and also when no open UIView
			// matches the active view's id.
			Autodesk.Revit.DB.View activeView = uidoc.Document.ActiveView;
			if (activeView == null)
			{
				return null;
			}
			IList<Autodesk.Revit.UI.UIView> openUIViews = uidoc.GetOpenUIViews();
			Autodesk.Revit.UI.UIView uiView = null;
			foreach (Autodesk.Revit.UI.UIView uiView2 in openUIViews)
			{
				if (uiView2.ViewId.Equals(activeView.Id))
				{
					uiView = uiView2;
					break;
				}
			}
			return uiView;
		}

		/// <summary>
		/// 开启定时器
		/// </summary>
		/// <param name="interval"></param>
		private static void EnableFinishTimer(int interval)
		{
			// The timer is created once per pick session, since Initialize sets it to null, and
			// its interval is fixed then. For example, a first call with 20 and a later one with
			// 50 keeps firing after 20 ms. AutoReset false makes each start fire once.
			if (ClickFinishTimer == null)
			{
				ClickFinishTimer = new System.Timers.Timer(interval);
				ClickFinishTimer.AutoReset = false;
				ClickFinishTimer.Elapsed += FinishTimer_Elapsed;
			}
			ClickFinishTimer.Enabled = true;
			ClickFinishTimer.Start();
		}

		/// <summary>
		/// 定时器响应，发送回车
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void FinishTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Runs on a thread-pool thread, as System.Timers.Timer does without a synchronizing
			// object. It presses finish only if a pick mode is still active, so a timer that fires
			// after a pick ended does nothing.
			if (bDoNormalReaction || bDoGroupReaction)
			{
				ClickFinish();
			}
		}

		/// <summary>
		/// 触发定时器
		/// </summary>
		private static void EnableBoxPickTimer()
		{
			// One-shot 70 ms timer, created on first use and reused until Initialize sets it to
			// null.
			if (BoxPickTimer == null)
			{
				BoxPickTimer = new System.Timers.Timer(70.0);
				BoxPickTimer.AutoReset = false;
				BoxPickTimer.Elapsed += BoxPickTimer_Elapsed;
			}
			BoxPickTimer.Enabled = true;
			BoxPickTimer.Start();
		}

		/// <summary>
		/// 定时器响应，发送框选指令
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void BoxPickTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Replays the recorded drag as synthetic input. It moves the cursor to the start,
			// sends left-down, waits 30 ms, moves to the end and sends left-up, then leaves box
			// mode. bDealedByPlug is set first so the pick treats the outcome as caused by this
			// code.
			if (bDoNormalReaction)
			{
                bDealedByPlug = true;
				User32.SetCursorPos(boxStartPt.X, boxStartPt.Y);
				User32.mouse_event(User32.MOUSEEVENTF_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
				User32.mouse_event(User32.MOUSEEVENTF_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
				System.Threading.Thread.Sleep(30);
				User32.SetCursorPos(boxEndPt.X, boxEndPt.Y);
				User32.mouse_event(User32.MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
				User32.mouse_event(User32.MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
				bBoxSelectMode = false;
			}
		}

		/// <summary>
		/// Needs UIDoc to be set, because it queries UIDoc.Document, which is why every entry point
		/// assigns UIDoc before calling it. It resets the per-session flags and timers and rebuilds
		/// the caches.
		/// </summary>
		private static void Initialize()
		{
			NumOfFabParts = -1;
			ClickFinishTimer = null;
			BoxPickTimer = null;
			bBoxSelectMode = false;
			bMouseDown = false;
			bPickLinked = false;
            bInUodoClicked = false;
            bCanUndo = false;
            LinkInstanceIdCache.Clear();
            FilteredElementCollector fec1 = new FilteredElementCollector(UIDoc.Document);
            ElementClassFilter ef1 = new ElementClassFilter(typeof(RevitLinkInstance));
            foreach (Element e1 in fec1.WherePasses(ef1).ToElements())
            {
                RevitLinkInstance rl = e1 as RevitLinkInstance;
                if (rl.GetLinkDocument() != null)
                {
                    // Only loaded links whose path ends in exactly ".rvt" or ".RVT" are cached.
                    // Other casings are not matched.
                    if (rl.GetLinkDocument().PathName.EndsWith(".rvt") || rl.GetLinkDocument().PathName.EndsWith(".RVT"))
                        LinkInstanceIdCache.Add(e1.Id.GetValue());
                }
            }
            OtherFilterIDCache.Clear();
            ElementCategoryFilter ef2 = new ElementCategoryFilter((BuiltInCategory)(-2000055));
            FilteredElementCollector fec2 = new FilteredElementCollector(UIDoc.Document);
            foreach (Element e2 in fec2.WherePasses(ef2).ToElements())
            {
                OtherFilterIDCache.Add(e2.Id.GetValue()); 
            }
            PlaneViewRangeCache.Clear();
            ViewCurveLoopCache.Clear();
        }

		/// <summary>
		/// Clears only the caches. Flags and timers stay as they are, so callers clear their
		/// reaction flag themselves.
		/// </summary>
		private static void End()
		{
            LinkInstanceIdCache.Clear();
            OtherFilterIDCache.Clear();
            PlaneViewRangeCache.Clear();
            ViewCurveLoopCache.Clear();
        }
		
        /// <summary>
        /// 当前视图的Revit盒子选择功能
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="inMainFilter"></param>
        /// <param name="outline"></param>
        /// <param name="bInside"></param>
        /// <param name="viewDir"></param>
        /// <param name="b3DView"></param>
        /// <returns></returns>
        private static List<Reference> FilterNonLinkElementsInBoxOfCurrentView(UIDocument uidoc,
				ISelectionFilter inMainFilter,
				Outline outline, 
				[MarshalAs(UnmanagedType.U1)] bool bInside, 
				XYZ viewDir, 
				[MarshalAs(UnmanagedType.U1)] bool b3DView)
		{
			// Returns null for a null outline or a missing active view. Otherwise it returns
			// references to host non-type elements owned by the active view that pass the category
			// exclusion and the caller's filter, with a null filter accepting every element.
			if (outline == null)
			{
				return null;
			}
			if (uidoc.ActiveView == null)
			{
				return null;
			}
            //对对象进行排除
            List<BuiltInCategory> bics = new List<BuiltInCategory>();
            bics.Add(BuiltInCategory.OST_Lines);
            bics.Add((BuiltInCategory)(-2000500));
            bics.Add((BuiltInCategory)(-2000278));
            bics.Add((BuiltInCategory)(-2000501));
            bics.Add(BuiltInCategory.OST_PipingSystem);
            bics.Add(BuiltInCategory.OST_DuctSystem);
            // The inverted multi-category filter drops elements in the listed categories: lines,
            // piping systems, duct systems, and three more given by their numeric values.
            ElementMulticategoryFilter ExcludeCatFilter = new ElementMulticategoryFilter(bics, true);
            List<Reference> nonLinkList = new List<Reference>();
			if (bInside)
			{
                // For a non-3D view, an element must intersect the outline and also lie inside a
                // box stretched 100 units each way along the view direction. For example, with
                // viewDir (0,0,1), min (0,0,0) and max (10,10,0), the box runs from (0,0,-100) to
                // (10,10,100).
                if (!b3DView)
                {
                    BoundingBoxIntersectsFilter bb1 = new BoundingBoxIntersectsFilter(outline);
                    BoundingBoxXYZ box1 = new BoundingBoxXYZ();
                    // The box starts as the single point at the minimum corner, and the helper
                    // grows it to take in each added point.
                    box1.Max = outline.MinimumPoint;
                    box1.Min = outline.MinimumPoint;
                    MyFunc.ExtendBoundingBox(box1, outline.MaximumPoint);
                    MyFunc.ExtendBoundingBox(box1, outline.MaximumPoint + viewDir * 100.0f);
                    MyFunc.ExtendBoundingBox(box1, outline.MaximumPoint - viewDir * 100.0f);
                    MyFunc.ExtendBoundingBox(box1, outline.MinimumPoint + viewDir * 100.0f);
                    MyFunc.ExtendBoundingBox(box1, outline.MinimumPoint - viewDir * 100.0f);
                    BoundingBoxIsInsideFilter bb2 = new BoundingBoxIsInsideFilter(new Outline(box1.Min, box1.Max));
                    LogicalAndFilter filter = new LogicalAndFilter(bb1, bb2);
                    FilteredElementCollector collectorInside = new FilteredElementCollector(uidoc.Document, uidoc.ActiveView.Id);
                    collectorInside = collectorInside.WhereElementIsNotElementType();
                    collectorInside = collectorInside.WherePasses(ExcludeCatFilter);
                    collectorInside = collectorInside.WherePasses(filter);
                    foreach (Element element in collectorInside.ToElements())
                    {
                        if (inMainFilter != null && !inMainFilter.AllowElement(element))
                        {
                            continue;
                        }
                        Reference r = new Reference(element);
                        nonLinkList.Add(r);
                    }
                }
                else
                {
                    // In a 3D view, the element's bounding box must lie fully inside the outline.
                    BoundingBoxIsInsideFilter filter = new BoundingBoxIsInsideFilter(outline);
                    FilteredElementCollector collectorInside = new FilteredElementCollector(uidoc.Document, uidoc.ActiveView.Id);
                    collectorInside = collectorInside.WhereElementIsNotElementType();
                    collectorInside = collectorInside.WherePasses(ExcludeCatFilter);
                    collectorInside = collectorInside.WherePasses(filter);
                    foreach (Element element in collectorInside.ToElements())
                    {
                        if (inMainFilter != null && !inMainFilter.AllowElement(element))
                        {
                            continue;
                        }
                        Reference r = new Reference(element);
                        nonLinkList.Add(r);
                    }
                }
            }
            else
			{
				// When bInside is false, any bounding-box overlap with the outline is enough.
				BoundingBoxIntersectsFilter filter = new BoundingBoxIntersectsFilter(outline);
				FilteredElementCollector collectorOutSide = new FilteredElementCollector(uidoc.Document, uidoc.ActiveView.Id);
                collectorOutSide = collectorOutSide.WhereElementIsNotElementType();
                collectorOutSide = collectorOutSide.WherePasses(ExcludeCatFilter);
                collectorOutSide = collectorOutSide.WherePasses(filter);
				foreach (Element element2 in collectorOutSide.ToElements())
				{
					if (inMainFilter != null && !inMainFilter.AllowElement(element2))
					{
						continue;
					}
					Reference r = new Reference(element2);
					nonLinkList.Add(r);
				}
			}
			return nonLinkList;
		}

        /// <summary>
        /// 当前视图中的链接选择功能
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="linkInstance"></param>
        /// <param name="inlinkFilter"></param>
        /// <param name="outline"></param>
        /// <param name="bInside"></param>
        /// <param name="viewDir"></param>
        /// <param name="b3DView"></param>
        /// <returns></returns>
        private static List<Reference> FilterLinkElementsInBoxOfCurrentView(UIDocument uidoc, RevitLinkInstance linkInstance,
				ISelectionFilter inlinkFilter, 
				Outline outline, 
				[MarshalAs(UnmanagedType.U1)] bool bInside, 
				XYZ viewDir, 
				[MarshalAs(UnmanagedType.U1)] bool b3DView)
		{
			// Returns null unless a link instance, an outline and an active view are all present.
			// The collector runs over the whole link document with no view restriction, and no
			// link-instance transform is applied to the outline.
			if (linkInstance != null && outline != null)
			{
				if (uidoc.ActiveView == null)
				{
					return null;
				}
                Autodesk.Revit.DB.View thisView = uidoc.ActiveView;
                List<Reference> nonLinkList = new List<Reference>();
				if (bInside)
				{
                    ElementFilter filter;
                    if (!b3DView)
                    {
                        BoundingBoxIntersectsFilter bb1 = new BoundingBoxIntersectsFilter(outline);
                        BoundingBoxXYZ box1 = new BoundingBoxXYZ();
                        box1.Max = outline.MinimumPoint;
                        box1.Min = outline.MinimumPoint;
                        MyFunc.ExtendBoundingBox(box1, outline.MaximumPoint);
                        MyFunc.ExtendBoundingBox(box1, outline.MaximumPoint + viewDir * 100.0f);
                        MyFunc.ExtendBoundingBox(box1, outline.MaximumPoint - viewDir * 100.0f);
                        MyFunc.ExtendBoundingBox(box1, outline.MinimumPoint + viewDir * 100.0f);
                        MyFunc.ExtendBoundingBox(box1, outline.MinimumPoint - viewDir * 100.0f);
                        BoundingBoxIsInsideFilter bb2 = new BoundingBoxIsInsideFilter(new Outline(box1.Min, box1.Max));
                        filter = new LogicalAndFilter(bb1, bb2);
                    }
                    else
                    {
                        filter = new BoundingBoxIsInsideFilter(outline);
                    }
                    //对对象进行排除
                    List<BuiltInCategory> invisBics = new List<BuiltInCategory>();
                    invisBics.Add(BuiltInCategory.OST_Lines);
                    invisBics.Add((BuiltInCategory)(-2000500));
                    invisBics.Add((BuiltInCategory)(-2000278));
                    invisBics.Add((BuiltInCategory)(-2000501));
                    invisBics.Add(BuiltInCategory.OST_PipingSystem);
                    invisBics.Add(BuiltInCategory.OST_DuctSystem);
                    // Every category hidden in the host's active view is added to the exclusion
                    // list, which stands in for the view restriction the link collector lacks.
                    foreach (Category cate in uidoc.Document.Settings.Categories)
                    {
                        if (!cate.get_Visible(thisView))
                        {
                            BuiltInCategory bic = cate.Id.GetCategoryValue();
                            if (!invisBics.Contains(bic))
                            {
                                invisBics.Add(bic);
                            }
                        }
                    }
                    ElementMulticategoryFilter ExcludeInvisCatFilter = new ElementMulticategoryFilter(invisBics, true);
                    FilteredElementCollector collectorInside = new FilteredElementCollector(linkInstance.GetLinkDocument());
                    collectorInside = collectorInside.WhereElementIsNotElementType();
                    collectorInside = collectorInside.WherePasses(ExcludeInvisCatFilter);
                    collectorInside = collectorInside.WherePasses(filter);
                    IList<Element> pickElementsInLinkInside = collectorInside.ToElements();
                    // Caches, per category, whether it or any parent category is hidden in the
                    // host view, so each category is checked only once.
                    Dictionary<Autodesk.Revit.DB.Category, bool> cateFilterDict = new Dictionary<Category, bool>();
                    foreach (Element elementInside in pickElementsInLinkInside)
                    {
                        Category cate = elementInside.Category;
                        if (cate == null) continue;
                        if (cateFilterDict.ContainsKey(cate))
                        {
                            if (cateFilterDict[cate])
                                continue;
                        }
                        else
                        {
                            Category innercate = cate;
                            bool bExcluded = false;
                            // Walks up the category's parents and stops at the first one that is
                            // hidden. If any ancestor is hidden, the element is excluded.
                            while (innercate != null && !bExcluded)
                            {
                                bExcluded = !innercate.get_Visible(thisView);
                                innercate = innercate.Parent;
                            }
                            cateFilterDict.Add(cate, bExcluded);
                            if (bExcluded)
                                continue;
                        }

                        Reference gr = new Reference(elementInside);
                        // The link-document reference is converted into one that goes through the
                        // link instance, which is the form that host picks and AllowReference
                        // expect.
                        gr = gr.CreateLinkReference(linkInstance);
                        // The caller's link filter is asked with XYZ.Zero as the position, so it
                        // can only judge the reference itself. A null filter accepts every
                        // reference.
                        if (inlinkFilter != null && !inlinkFilter.AllowReference(gr, XYZ.Zero))
                        {
                            continue;
                        }
                        nonLinkList.Add(gr);
                    }
                }
                else
				{
					// Outside mode uses intersection only, with the same category exclusion and
					// hidden-parent check as inside mode.
					BoundingBoxIntersectsFilter filter = new BoundingBoxIntersectsFilter(outline);
                    //对对象进行排除
                    List<BuiltInCategory> invisBics = new List<BuiltInCategory>();
                    invisBics.Add(BuiltInCategory.OST_Lines);
                    invisBics.Add((BuiltInCategory)(-2000500));
                    invisBics.Add((BuiltInCategory)(-2000278));
                    invisBics.Add((BuiltInCategory)(-2000501));
                    invisBics.Add(BuiltInCategory.OST_PipingSystem);
                    invisBics.Add(BuiltInCategory.OST_DuctSystem);
                    foreach (Category cate in uidoc.Document.Settings.Categories)
                    {
                        if (!cate.get_Visible(thisView))
                        {
                            BuiltInCategory bic = cate.Id.GetCategoryValue();
                            if (!invisBics.Contains(bic))
                            {
                                invisBics.Add(bic);
                            }
                        }
                    }
                    ElementMulticategoryFilter ExcludeInvisCatFilter = new ElementMulticategoryFilter(invisBics, true);
                    FilteredElementCollector collectorInside = new FilteredElementCollector(linkInstance.GetLinkDocument());
                    collectorInside = collectorInside.WhereElementIsNotElementType();
                    collectorInside = collectorInside.WherePasses(ExcludeInvisCatFilter);
                    collectorInside = collectorInside.WherePasses(filter);
                    IList<Element> pickElementsInLinkInside = collectorInside.ToElements();
                    Dictionary<Autodesk.Revit.DB.Category, bool> cateFilterDict = new Dictionary<Category, bool>();
                    foreach (Element elementInside in pickElementsInLinkInside)
                    {
                        Category cate = elementInside.Category;
                        if (cate == null) continue;
                        if (cateFilterDict.ContainsKey(cate))
                        {
                            if (cateFilterDict[cate])
                                continue;
                        }
                        else
                        {
                            Category innercate = cate;
                            bool bExcluded = false;
                            while (innercate != null && !bExcluded)
                            {
                                bExcluded = !innercate.get_Visible(thisView);
                                innercate = innercate.Parent;
                            }
                            cateFilterDict.Add(cate, bExcluded);
                            if (bExcluded)
                                continue;
                        }

                        Reference gr = new Reference(elementInside);
                        gr = gr.CreateLinkReference(linkInstance);
                        if (inlinkFilter != null && !inlinkFilter.AllowReference(gr, XYZ.Zero))
                        {
                            continue;
                        }
                        nonLinkList.Add(gr);
                    }
                }
				return nonLinkList;
			}
			return null;
		}

		/// <summary>
		/// 关键字可以根据不同模型下对象的ElementID进行判断，这样可以解决不同的模型的对象下的问题
        /// </summary>
        /// <param name="refe"></param>
        /// <returns></returns>
        private static string GetUniqueIdOfReference(Reference refe)
		{
			// The key is the host id's text, with the linked id's text appended when it is
			// positive. For example, host 305 with linked 42 gives "30542", and a host-only
			// reference gives "305".
			string text = refe.ElementId.ToString();
			if (refe.LinkedElementId != null && refe.LinkedElementId.GetValue()>0)
			{
				text += refe.LinkedElementId.ToString();
			}
			return text;
		}

		/// <summary>
		/// Casts a ray from 1000 units in front of originIn back along -ViewDirection. The result
		/// is true when nothing is hit, when the nearest hit is in OtherFilterIDCache, or when it
		/// is a cached link instance, and false otherwise. For example, origin (0,0,0) with viewDir
		/// (0,0,1) starts the ray at (0,0,1000).
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private static bool MouseMoveHandler_View3D(View3D view3d, XYZ originIn)
		{
			bool result;
			XYZ origin = originIn;

			ReferenceIntersector referenceIntersector = new ReferenceIntersector(view3d);
            XYZ viewDir = view3d.ViewDirection;
            XYZ offLeft = viewDir * 1000.0f;
            XYZ topLeft = origin +offLeft;

			ReferenceWithContext referenceWithContext = referenceIntersector.FindNearest(topLeft, -viewDir);
			if (referenceWithContext != null)
            {
				long elementId = referenceWithContext.GetReference().ElementId.GetValue();
				if (OtherFilterIDCache.Contains(elementId))
				{
					result = true;
				}
				else
				{
					result = LinkInstanceIdCache.Contains(elementId);
					if (!result)
						return false;
				}

                // Each iteration tests the nearest hit's id held in elementId. If that id is in
                // OtherFilterIDCache, every item is skipped, preCount stays 0 and the result is
                // true. Otherwise the nearest hit is a link instance and the result stays true.
                var outList = referenceIntersector.Find(topLeft, -viewDir);
				int preCount = 0;
				foreach (var outItem in outList)
				{
					if (OtherFilterIDCache.Contains(elementId))
						continue;
					preCount++;
					result = LinkInstanceIdCache.Contains(elementId);
					if (!result)
						break;
				}
				if (preCount == 0)
					result = true;
			}
			else
			{
				result = true;
			}
			return result;
		}
	}
}
