/*
 * Runs Revit's own element-picking prompts and steers them from outside by watching mouse events
 * and sending Win32 messages. PickObject calls a single-element pick in a loop, alternating
 * between host and linked elements; when the mouse-up handler sees a drag, it arms a one-shot
 * timer that presses the prompt's finish button so the loop can retry in the other mode.
 * PickGroupSH calls PickObjects repeatedly with a preselection list, so picking or dropping one
 * member of a group picks or drops the whole group. All of this runs through static flags, so only
 * one prompt can be active at a time. Initialize must run after UIDoc is set, and End clears the
 * caches afterwards.
 */
using System;
using DrareRex;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.Revit.DB.Structure;
using System.Timers;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace RalreRen
{
    #region SHPickObjects 类
    public partial class SHPickObjects
    {
        #region 外部属性
        /// <summary>
        /// 暂存选择的对象，主要解决预选对象时的问题；
        /// </summary>
        public static List<Reference> TempPickedObjects = new List<Reference>();
        #endregion

        #region 私有词段
        /// <summary>
        /// 是否正在用原生方式选择预览
        /// </summary>
        static bool bDoNormalReaction = false;
        /// <summary>
        /// 是否正在用原生方式进行类似 ctrl + 单击 的预选操作
        /// </summary>
        static bool bDoSHReaction = false;

        /// <summary>
        /// 预选时是否为单选
        /// </summary>
        static bool bPickSingle = false;
        /// <summary>
        /// 鼠标点选是否可以选中链接对象
        /// </summary>
        static bool bPickLinked = false;
        /// <summary>
        /// 鼠标操作进程处理标识
        /// </summary>
        static bool bDealedByPlug = false;
        /// <summary>
        /// 所选操作时，鼠标左箭键是否处于按下状态
        /// </summary>
        static bool bMouseDown = false;
        /// <summary>
        /// 鼠标操作进程是否是框选
        /// </summary>
        static bool bBoxSelectMode = false;
        /// <summary>
        /// 框选时鼠标点选是否可以选中链接对象
        /// </summary>
        static bool bCurBoxSelectTypeIsLink = false;
        /// <summary>
        /// 鼠标框选时的开始点，只涉及鼠标点选 PickObject 时的框选操作；
        /// </summary>
        static System.Drawing.Point boxStartPt = new System.Drawing.Point();
        /// <summary>
        /// 鼠标框选时的结束点，只涉及鼠标点选 PickObject 时的框选操作；
        /// </summary>
        static System.Drawing.Point boxEndPt = new System.Drawing.Point();
        /// <summary>
        /// 用来暂存当前鼠标的坐标，它相对于当前窗体，由鼠标事件触发而更新；
        /// </summary>
        static System.Drawing.Point MousePt = new System.Drawing.Point();

        /// <summary>
        /// 当前打开的文档;
        /// </summary>
        static UIDocument UIDoc = null;

        /// <summary>
        /// Revit 的主窗口 Handle;
        /// </summary>
        static IntPtr RevitHwnd;

        /// <summary>
        /// 用来在鼠标框选操作时结束鼠标处理进程，避免当出现与我们预期不一致的Revit预选对象时的无限循环，卡死；
        /// </summary>
        static System.Timers.Timer ClickFinishTimer = null;

        /// <summary>
        /// 在框选是用来模拟鼠标拖选动作，有时鼠标动作太快可能来不及响应；
        /// </summary>
        static System.Timers.Timer BoxPickTimer = null;

        /// <summary>
        /// 鼠标的坐标计算器，只用于预选模式；
        /// </summary>
        static Dictionary<string, int> PostionCounter = new Dictionary<string, int>();

        /// <summary>
        /// 用来记录分段件的数量，用在框选中全标记数量
        /// </summary>
        static int NumOfFabParts = -1;
        /// <summary>
        /// 当前使用过滤器过滤的链接模型的 id 列表；
        /// </summary>
        static HashSet<long> LinkInstanceIdCache = new HashSet<long>();
        /// <summary>
        /// 用来辅助过滤器的缓存
        /// </summary>
        static HashSet<long> OtherFilterIDCache = new HashSet<long>();

        /// <summary>
        /// 平面视图范围的缓存，当在修改与干涉无关的东西时不需要重复计算视图范围，大大提高性能
        /// </summary>
        static Dictionary<long, KeyValuePair<double, double>> PlaneViewRangeCache = new Dictionary<long, KeyValuePair<double, double>>();
        /// <summary>
        /// 用来辅助过滤器的缓存
        /// </summary>
        static ElementMulticategoryFilter ExcludeCatFilter = null;
        /// <summary>
        /// 用来 缓存 当前视图的 边框线连接边界线列表，这样不用每次都去重新计算；
        /// </summary>
        static Dictionary<long, KeyValuePair<XYZ, List<CurveLoop>>> ViewCurveLoopCache = new Dictionary<long, KeyValuePair<XYZ, List<CurveLoop>>>();
        #endregion

        #region 外部方法
        /// <summary>
        /// 这是一个多功能的选择方法，它仍用原生的方式选择；
        /// 1. 选择时如果可用，可以使用单选，框选，包括链接框选；
        /// 2. 首先尝试选用户模型，需要时再尝试选链接模型；
        /// 3. 选择时提供了选择过滤器的支持，包括针对链接和用户模型各自使用不同的过滤器；
        /// </summary>
        /// <param name="uidoc">Revit的当前文档</param>
        /// <param name="statusPrompt">提示字符</param>
        /// <param name="inMainFilter">用户模型选择过滤器</param>
        /// <param name="inLinkFilter">链接模型选择过滤器</param>
        /// <returns></returns>
        public static Reference PickObject(UIDocument uidoc, string statusPrompt,
                                               ISelectionFilter inMainFilter, ISelectionFilter inLinkFilter)//2
        {
            // Returns one picked reference, which may belong to the host or a link, and also
            // stores it as the only entry of TempPickedObjects. A cancel that the user starts
            // reaches the caller as an exception; a cancel that ClickFinish starts only restarts
            // the prompt, possibly in the other model.
            Reference re = null;
            Exception pEx = null;
            //开始启动选择器
            bDoNormalReaction = true;
            bDoSHReaction = false;
            bPickSingle = false;
            // 保存当前打开的文档
            UIDoc = uidoc;
            // UIDoc has to be assigned before this call, because Initialize reads UIDoc.Document
            // to fill the link and category caches and also resets bPickLinked to false, so the
            // first prompt always targets the host model.
            Initialize();

            //创建一个从静态数据中得到的过滤器
            ISelectionFilter inPickMainFilter = new PickMainSelectionFilter(inMainFilter);

            // Each caller filter is wrapped in a selection filter of its own, one for host
            // elements and one for linked elements, because each loop pass uses a different
            // ObjectType and needs the matching filter.
            ISelectionFilter pLinkSelectionFilter = new PickLinkedSelectionFilter(inLinkFilter);
            //开始启动选择器，分别使用组合类型的选择器进行尝试，先尝试从用户模型中进行选择，如果没有选择到再尝试从链接模型中选择对象；
            //这样做是因为如果能选中用户模型的话，那么它的优先级比较高；
            re = null;
            // 没有任何链接模型的优化逻辑
            if (LinkInstanceIdCache.Count == 0)
            {
                // With no loaded .rvt link instance, the mouse handlers ignore this prompt because
                // bDoNormalReaction is false. No drag can then switch to linked picking, and
                // bDealedByPlug stays false, so any cancel goes straight to the caller.
                bDoNormalReaction = false;
                bPickLinked = false;
            }
            try
            {
                // Each pass opens one prompt. The loop ends only on a non-null reference or on an
                // exception that bDealedByPlug does not mark as our own finish.
                while (true)
                {
                    // Cleared before each prompt so that ClickFinish, SendESC or the box-pick
                    // timer can mark the next cancel as one we caused ourselves.
                    bDealedByPlug = false;
                    if (!bPickLinked)
                    {
                        // 我始终充不了 catch ，必须另开小区间才行
                        try
                        {
                            // Host pass: this is chosen while bPickLinked is false, which is the
                            // state Initialize leaves at the start.
                            re = UIDoc.Selection.PickObject(ObjectType.Element, inPickMainFilter, statusPrompt);
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
                        {
                            // Cancel 或者 ESC 时抛出异常，我们拿到异常时判断是否是我们模拟发送的 Finish 命令
                            if (!bDealedByPlug)
                            {
                                // bDealedByPlug is false, so the Escape or Cancel came from the
                                // user; rethrowing it ends the whole pick through the outer catch.
                                throw;
                            }
                        }
                        if (re != null)
                            break;
                    }
                    else
                    {
                        // 我始终充不了 catch ，必须另开小区间才行
                        try
                        {
                            // Linked pass: it is reached after the mouse-up handler has turned
                            // bPickLinked on in response to a drag.
                            re = UIDoc.Selection.PickObject(ObjectType.LinkedElement, pLinkSelectionFilter, statusPrompt);
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException exx)
                        {
                            // Cancel 或者 ESC 时抛出异常，我们拿到异常时判断是否是我们模拟发送的 Finish 命令
                            if (!bDealedByPlug)
                            {
                                throw;
                            }
                        }
                        if (re != null)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The caches are cleared and the normal-mode flag is reset before rethrowing, so
                // that later mouse events are ignored once the prompt is gone.
                pEx = ex;
                End();
                bDoNormalReaction = false;
                throw pEx;
            }

            //取消原生预选；
            bDoNormalReaction = false;

            // End clears only the caches. The mode flag was already turned off above, so a finish
            // timer that is still pending does nothing when it fires.
            End();
            // 将结果缓存到外部属性中；
            TempPickedObjects.Clear();
            // TempPickedObjects is replaced rather than added to, so after each call it holds
            // exactly the one reference that this call returned.
            TempPickedObjects.Add(re);
            return re;
        }

        /// <summary>
        /// 按组进行选择，选中组中任一成员时整组成员一起预选；
        /// </summary>
        /// <param name="uidoc">当前活动视图所在的文档</param>
        /// <param name="statusPrompt">提示文本</param>
        /// <param name="pPickFilter">选择过滤器</param>
        /// <param name="assemblyIDList">组列表</param>
        /// <param name="inPreSelected">已选中的对象</param>
        /// <param name="bPickSingle">是否单选模式</param>
        /// <returns></returns>
        public static IList<Reference> PickGroupSH(bool bPickSingle, UIDocument uidoc, string statusPrompt,
                                    ISelectionFilter inMainFilter, List<List<string>> assemblyIDList, IList<Reference> inPreSelected)
        {
            // Runs a group-aware multi-pick. assemblyIDList holds groups of element UniqueIds;
            // whenever any member ends up selected, every member is added to the next prompt's
            // preselection, and dropping one member drops them all. Each click outside the
            // prompt's buttons makes ClickFinish end the prompt so the groups can be expanded and
            // the prompt reopened. The loop returns once the user finishes a prompt that had a
            // non-empty preview, or once single mode has one.
            List<Reference> pListToShow;

            string id;
            Dictionary<long, Reference> selectedRefIdDic;
            Dictionary<long, string> refIdToAssId;
            Dictionary<string, long> assIdToRefId;
            Dictionary<string, List<string>> AssPartsMap;
            List<string> partsID;
            Reference refe = null;
            Element elem = null;
            IList<Reference> retRefes = null;
            List<long> unSelectRefeIds;
            Element elemID = null;
            Reference uiDocRef;
            long refId;
            IEnumerator<Reference> iEnumSTemp;
            Dictionary<string, Reference> AssemblyIDRefeMap;
            Exception pEx = null;

            bDoNormalReaction = false;
            bDoSHReaction = true;
            // The parameter hides the static field, so it is copied there explicitly; the mouse-up
            // handler and the finish logic read only the static field.
            SHPickObjects.bPickSingle = bPickSingle;
            //保存当前打开的文档
            UIDoc = uidoc;
            // Initialize resets both timers to null, so any EnableFinishTimer call in this pick
            // builds a new timer with the interval that call passes.
            Initialize();

            ISelectionFilter mainFilter = inMainFilter;
            if (inMainFilter == null)
            {
                //创建一个从静态数据中得到的过滤器
                mainFilter = new PickMainSelectionFilter(null);
            }

            // Every member UniqueId maps to the shared list of its group. For example, groups
            // [a,b] and [b,c] give a→[a,b], b→[a,b] and c→[b,c], because a duplicate id keeps the
            // first group it was found in.
            AssPartsMap = new Dictionary<string, List<string>>();
            if (assemblyIDList != null)
            {
                foreach (List<string> item in assemblyIDList)
                {
                    if (item.Count > 0)
                    {
                        partsID = new List<string>();
                        partsID.AddRange(item);
                        //填充组中每个元素到字典
                        foreach (String itemss in partsID)
                        {
                            if (!AssPartsMap.ContainsKey(itemss))
                            {
                                // All members of a group point to the same list instance, so the
                                // lookup from any member returns the full group.
                                AssPartsMap.Add(itemss, partsID);
                            }
                        }
                    }
                }
            }

            //缓存ID与Element之间的映射关系;
            refIdToAssId = new Dictionary<long, string>();
            assIdToRefId = new Dictionary<String, long>();
            AssemblyIDRefeMap = new Dictionary<String, Reference>();

            //要预选的对象列表;
            pListToShow = new List<Reference>();
            //要预选的列表中的元素
            selectedRefIdDic = new Dictionary<long, Reference>();

            // Only host references from the caller's preselection are seeded; a reference whose
            // LinkedElementId value is negative is treated as non-linked. The element id value is
            // the key, so duplicates collapse to one entry.
            if (inPreSelected != null && inPreSelected.Count > 0)
            {
                iEnumSTemp = inPreSelected.GetEnumerator();
                while (iEnumSTemp.MoveNext())
                {
                    refe = iEnumSTemp.Current;

                    if (refe.LinkedElementId.GetValue() < 0)
                    {
                        //当前可选择项;
                        if (!selectedRefIdDic.ContainsKey(refe.ElementId.GetValue()))
                            selectedRefIdDic.Add(refe.ElementId.GetValue(), refe);
                    }
                }
            }

            try
            {
                while (true)
                {

                    // The preview list is rebuilt from scratch on each pass, from the current
                    // selection plus the group members that selection brings in.
                    bDealedByPlug = false;
                    pListToShow.Clear();

                    // 预选可用的元素，这里优先位用户模型预选
                    foreach (KeyValuePair<long, Reference> pItem in selectedRefIdDic)
                    {
                        // The selection dictionary keys on the host ElementId value, while
                        // AssPartsMap keys on UniqueId, so both lookup tables below translate
                        // between the two.
                        refe = pItem.Value;
                        refId = pItem.Key;
                        if (!pListToShow.Contains(pItem.Value))
                            pListToShow.Add(refe);
                        else
                            continue;
                        //首先缓存ID与Element之间的映射关系;
                        if (!refIdToAssId.ContainsKey(refId))
                        {
                            // The element is resolved once and its id and UniqueId are cached in
                            // both directions. If the element no longer exists, it still appears
                            // in the preview but cannot expand a group.
                            elemID = uidoc.Document.GetElement(refe.ElementId);
                            if (elemID != null)
                            {
                                refIdToAssId.Add(refId, elemID.UniqueId);
                                assIdToRefId.Add(elemID.UniqueId, refId);
                            }
                            else
                                continue;
                        }

                        // An element that belongs to no group only shows itself.
                        if (!AssPartsMap.ContainsKey(refIdToAssId[refId]))
                            continue;
                        List<String> subAssemblyIDs = AssPartsMap[refIdToAssId[refId]];
                        foreach (var item in subAssemblyIDs)
                        {
                            if (!assIdToRefId.ContainsKey(item))
                            {
                                // A group member that is not yet cached is resolved by its
                                // UniqueId string. A member that no longer resolves is skipped, so
                                // a group can shrink to the members that still exist.
                                elem = uidoc.Document.GetElement(item);
                                if (elem != null)
                                {
                                    refIdToAssId.Add(elem.Id.GetValue(), item);
                                    assIdToRefId.Add(item, elem.Id.GetValue());
                                }
                                else
                                    continue;
                            }
                            // Members that are already selected are added to the preview by the
                            // outer loop, so they are not added again here.
                            if (selectedRefIdDic.ContainsKey(assIdToRefId[item]))
                                continue;
                            // One Reference is built per group member and kept across passes, so
                            // the same object is reused in every later preview.
                            if (!AssemblyIDRefeMap.ContainsKey(item))
                            {
                                Element ele = uidoc.Document.GetElement(item);
                                AssemblyIDRefeMap.Add(item, new Reference(ele));
                            }
                            pListToShow.Add(AssemblyIDRefeMap[item]);
                        }
                    }

                    // In single mode, a preview of exactly one element is accepted without a
                    // prompt. A larger preview still opens a prompt, but EnableFinishTimer(20)
                    // finishes it after 20 ms so the loop can decide again.
                    if (bPickSingle)
                    {
                        if (pListToShow.Count == 1)
                        {
                            break;
                        }
                        else if (pListToShow.Count > 1)
                        {
                            //修改初始化设置过的参数，以防止下面预选时无法点击鼠标发送 finish命令被处理，造成死循环；
                            //这里的后边的参数是一个估计值，并非越长越好，太短的话鼠标不响应，太长了如果另一个 ContextMenu 需要响应时刻会出现鼠标等待的现象，一定要慎用；
                            EnableFinishTimer(20);
                        }
                    }

                    retRefes = null;
                    // Opens the native multi-pick with pListToShow preselected. Finishing returns
                    // the final set, while Escape or Cancel throws and leaves through the outer
                    // catch.
                    retRefes = uidoc.Selection.PickObjects(ObjectType.Element, mainFilter, statusPrompt, pListToShow);

                    //预选之后未被选择而取消选择的对象；
                    unSelectRefeIds = new List<long>();
                    // Every host element that was previewed but is missing from the result counts
                    // as deselected by the user. Linked references are skipped because they are
                    // never seeded or grouped.
                    foreach (Reference re in pListToShow)
                    {
                        //不处理链接;
                        if (re.LinkedElementId.GetValue() >= 0)
                            continue;
                        // Matches on ElementId, so a returned reference counts for a previewed
                        // element even when it is a different Reference object.
                        bool retInb = false;
                        iEnumSTemp = retRefes.GetEnumerator();
                        while (iEnumSTemp.MoveNext())
                        {
                            uiDocRef = iEnumSTemp.Current;
                            if (uiDocRef.ElementId == re.ElementId)
                            {
                                retInb = true;
                                break;
                            }
                        }
                        if (!retInb)
                        {
                            unSelectRefeIds.Add(re.ElementId.GetValue());
                        }
                    }

                    //计算可选列表需要从待选列表移除的；
                    List<long> toResetId = new List<long>();
                    // Remembers the UniqueIds whose group has already been expanded. If two
                    // members of the same group are both deselected, the group's ids are collected
                    // only once.
                    HashSet<string> addedIdCache = new HashSet<string>();
                    foreach (long item in unSelectRefeIds)
                    {
                        if (!refIdToAssId.ContainsKey(item))
                            continue;
                        // Ids without a cached UniqueId cannot belong to a known group, so they
                        // are not used to drop other elements.
                        id = refIdToAssId[item];
                        if (addedIdCache.Contains(id))
                            continue;
                        if (AssPartsMap.ContainsKey(id))
                        {
                            partsID = AssPartsMap[id];
                            foreach (string item1 in partsID)
                            {
                                if (!assIdToRefId.ContainsKey(item1))
                                    continue;
                                refId = assIdToRefId[item1];
                                // Every cached member of the deselected element's group is marked
                                // to be dropped. For example, deselecting b from the group [a,b]
                                // marks both a and b.
                                toResetId.Add(refId);
                                addedIdCache.Add(item1);
                            }
                        }
                    }

                    // 对于被选取的对象，如果它是组中的某个成员，则将整个组的成员都放到选择列表中并预选；
                    //清空选择表以重新创建选择列表；
                    selectedRefIdDic.Clear();

                    // The selection is rebuilt from what the prompt returned, minus linked
                    // references and minus whole groups that lost a member. After this, the loop
                    // ends if the preview shown was non-empty and either the user finished the
                    // prompt or single mode is on; otherwise it runs another pass with the groups
                    // expanded.
                    iEnumSTemp = retRefes.GetEnumerator();
                    while (iEnumSTemp.MoveNext())
                    {
                        refe = iEnumSTemp.Current;
                        if (refe.LinkedElementId.GetValue() >= 0)
                            continue;
                        // This stops a group from coming back on the next pass through a member
                        // that is still selected after one of its members was deselected.
                        if (toResetId.Contains(refe.ElementId.GetValue()))
                            continue;
                        selectedRefIdDic.Add(refe.ElementId.GetValue(), refe);
                    }

                    // 预选列表不为空时结束选择；若是通过模拟操作结束的，只有单选时才结束
                    if (!bDealedByPlug && pListToShow.Count > 0 || pListToShow.Count > 0 && bPickSingle)
                        break;
                    else
                        continue;
                };
            }
            catch (Exception ex)
            {
                // Leaves the group mode before rethrowing, so the mouse-up handler ignores clicks
                // once the prompt is gone.
                pEx = ex;
                End();
                bDoSHReaction = false;
                throw pEx;
            }

            //取消原生预选
            bDoSHReaction = false;

            //返回最终的选择列表
            List<Reference> retList = new List<Reference>();
            // Values in the dictionary come from the prompt's result or the caller's preselection,
            // and null values are skipped.
            foreach (KeyValuePair<long, Reference> pItem in selectedRefIdDic)
            {
                // Entries with a null reference are left out of the result.
                if (pItem.Value != null)
                    retList.Add(pItem.Value);
            }
            // The caches are cleared only after the result has been collected. The group mode is
            // already off at this point, so the finish timer cannot press a button any more.
            End();

            //返回选中的引用集;
            return retList;
        }

        /// <summary>
        /// 鼠标快捷事件
        /// </summary>
        public static void PickMouseDownEventHandler(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            //确保是在我们自己的预选模式中
            if (!bDoNormalReaction && !bDoSHReaction)
                return;
            // The press is recorded even when it is not a left single click, because the mouse-up
            // handler uses this flag to pair each release with a press.
            bMouseDown = true;
            // Presses caused by our own simulated input, right clicks and double clicks do not
            // move the box start point. The point is taken in screen coordinates from
            // Cursor.Position rather than from e.Location.
            if (bDealedByPlug || e.Button != MouseButtons.Left || e.Clicks != 1)
                return;
            //记录开始框选的起点坐标
            boxStartPt = System.Windows.Forms.Cursor.Position;
        }

        /// <summary>
        /// 鼠标单击操作的事件处理，用来结束动作；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void PickMouseUpEventHandler(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            //只有在自己的预选模式中
            if (bDoNormalReaction)
            {
                // A release without a recorded press, for example one that comes after focus
                // changes, is ignored, and the flag is cleared so each press is handled at most
                // once.
                if (!bMouseDown)
                    return;
                bMouseDown = false;

                // Our own simulated input, non-left buttons and double clicks do not count as a
                // drag.
                if (bDealedByPlug || e.Button != MouseButtons.Left || e.Clicks != 1)
                    return;
                //记录结束框选的终点坐标
                boxEndPt = System.Windows.Forms.Cursor.Position;

                if (!bPickSingle)
                {
                    // A move of under 5 pixels on both axes counts as a click. For example, a
                    // press at (100,100) and a release at (103,102) is a click, while a release at
                    // (140,100) starts box mode.
                    if (Math.Abs(boxEndPt.X - boxStartPt.X) < 5 && Math.Abs(boxEndPt.Y - boxStartPt.Y) < 5)
                    {
                        //两次单击的点靠的比较近，视为普通的单击;
                        bBoxSelectMode = false;
                        return;
                    }

                    //进入框选模式;
                    bCurBoxSelectTypeIsLink = bPickLinked;
                    // The link state at the start of the drag is kept. Arming the 50 ms finish
                    // timer then ends this prompt so that PickObject's loop restarts in the mode
                    // chosen next.
                    bBoxSelectMode = true;

                    //修改初始化设置过的参数，以防止下面预选时无法点击Revit的菜单造成 InvalidOperationException 错误；
                    //这里的后边的参数是一个估计值，并非越长越好，太短的话鼠标不响应，太长了如果另一个 ContextMenu 需要响应时刻会出现鼠标等待的现象，一定要慎用；

                    EnableFinishTimer(50);

                    //平面图和剖面图中只开启链接模型捕捉，其它视图中切换链接模型捕捉状态;
                    if (UIDoc.ActiveView.GetType() == typeof(ViewPlan) || UIDoc.ActiveView.GetType() == typeof(ViewSection))
                    {
                        // In plan and section views a drag only turns linked picking on, so
                        // repeated drags stay in the link mode. In other views each drag switches
                        // between host and linked picking.
                        if (bPickLinked == false)
                            bPickLinked = !bPickLinked;
                    }
                    else
                        bPickLinked = !bPickLinked;
                }
            }
            else if (bDoSHReaction)
            {
                // The main window handle is cached the first time it is needed and compared with
                // the foreground window, so clicks in other top-level windows, such as dialogs, do
                // not end the group prompt.
                if (RevitHwnd == IntPtr.Zero)
                    RevitHwnd = Process.GetCurrentProcess().MainWindowHandle;

                IntPtr hwnd = User32.GetForegroundWindow();
                if (hwnd.ToInt32() != RevitHwnd.ToInt32())//当前窗口不是 Revit 主窗口时不处理
                {
                    return;
                }

                // The press flag is copied before it is cleared, so the drag test further down can
                // still tell whether this release had a matching press.
                bool bIsbMouseDown = bMouseDown;
                bMouseDown = false;

                if (e.Button != MouseButtons.Left || e.Clicks != 1)
                    return;

                // The click location is kept as a string key. Repeated releases at the same spot
                // increase its count and are ignored after the first, and a release somewhere else
                // clears the table and starts a new count at 1.
                string pos = e.Location.ToString();
                int count;
                if (PostionCounter.ContainsKey(pos))
                {
                    count = PostionCounter[pos];
                    count++;
                    PostionCounter[pos] = count;
                }
                else
                {
                    PostionCounter.Clear();
                    PostionCounter.Add(pos, 1);
                }

                // Only the first release at a given position goes on. For example, two releases at
                // {X=10,Y=20} finish the prompt once, and a later release at {X=11,Y=20} is
                // handled again.
                if (PostionCounter[pos] > 1)
                    return;

                // A fresh window tree is built from Revit's main window on every handled click, so
                // the button rectangles reflect the current state of the prompt's controls.
                WindowTreeBuilder wtb = new WindowTreeBuilder(RevitHwnd);
                wtb.BuildAllWindowsTree();
                WindowTreeNode TreeNodeWaitFound = new WindowTreeNode();

                //如果鼠标位于找到的窗口内则不用再往下处理了;
                RECT curRect;
                WindowTreeNode child = new WindowTreeNode();

                // If no node is found, TreeNodeWaitFound keeps the rectangle it was created with,
                // and the bounds test below runs against that rectangle.
                Module1.FindOkButtonNode(wtb.RootNode, ref TreeNodeWaitFound);
                curRect = TreeNodeWaitFound.WindowRec;
                // A click inside either window rectangle found through Module1.FindOkButtonNode or Module1.FindCancelButtonNode
                // is left to Revit. Only a click outside both ends the prompt.
                if (e.Location.X > curRect.right || e.Location.X < curRect.left
                    || e.Location.Y < curRect.top || e.Location.Y > curRect.bottom)
                {
                    // The Cancel button's rectangle is checked in the same way. Only a click that
                    // is outside both rectangles is taken as an element pick.
                    Module1.FindCancelButtonNode(wtb.RootNode, ref child);
                    curRect = child.WindowRec;
                    if (e.Location.X > curRect.right || e.Location.X < curRect.left
                        || e.Location.Y < curRect.top || e.Location.Y > curRect.bottom)
                    {
                        // A release far from the press is a box drag. The prompt then finishes
                        // after 50 ms instead of at once, so Revit can finish the rectangle
                        // selection before the button is pressed.
                        if (bIsbMouseDown && !bPickSingle)//支持框选匹配，单击时e.Location与ButtonDown的坐标一致，确保只有框选时才会检查；
                        {
                            //当前鼠标坐标跟开始坐标不一致时为框选;
                            boxEndPt = System.Windows.Forms.Cursor.Position;
                            if (!boxEndPt.Equals(boxStartPt))
                            {
                                // Returning here skips ClickFinish; the timer calls it on a
                                // thread-pool thread once it fires.
                                EnableFinishTimer(50);
                                //延时结束，让框选流程继续执行;
                                return;
                            }
                        }
                        // A plain click finishes the prompt at once, so PickGroupSH can add the
                        // new element's group to the preview and open the prompt again.
                        ClickFinish();
                    }
                }
            }
        }

        /// <summary>
        /// 结束预选处理进程，主要是用来点击预选的完成按钮
        /// </summary>
        static void ClickFinish()
        {
            // Presses the finish button of the active prompt by finding it in Revit's window tree.
            // It is called directly from the mouse-up handler and from FinishTimer_Elapsed.
            if (RevitHwnd == IntPtr.Zero)
                RevitHwnd = Process.GetCurrentProcess().MainWindowHandle;

            WindowTreeBuilder wtb = new WindowTreeBuilder(RevitHwnd);
            wtb.BuildAllWindowsTree();
            WindowTreeNode TreeNode = new WindowTreeNode();

            Module1.FindOkButtonNode(wtb.RootNode, ref TreeNode);
            // A zero handle means no finish button was found. In that case nothing is sent and
            // bDealedByPlug stays unchanged, so a later cancel would still be treated as the
            // user's.
            if (TreeNode.Hwnd != IntPtr.Zero)
            {
                //记录这个操作
                bDealedByPlug = true;

                //将点击消息发送到找到的按钮，使之结束预选;
                IntPtr hwnd = TreeNode.Hwnd;
                const int BM_CLICK = 0x00F5;

                // The flag is set before the message, because SendMessage blocks until the button
                // has handled BM_CLICK; the pick call that returns or throws will then already see
                // the finish as ours.
                User32.SendMessage(hwnd, BM_CLICK, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 结束选择只是取消选择，仍然会处于第一次处于编辑（预选）状态;
        /// </summary>
        static void SendESC()
        {
            // Also used to end a prompt from outside, but with an Escape key-down instead of a
            // button press. The flag is set first, so the resulting cancel is recognised as one we
            // caused.
            if (RevitHwnd == IntPtr.Zero)
                RevitHwnd = Process.GetCurrentProcess().MainWindowHandle;
            //记录这个操作
            bDealedByPlug = true;
            //将按键消息发送到目标Revit进程，使之触发转到编辑模式；
            const int WM_KEYDOWN = 0x0100;
            const int VK_ESCAPE = 0x1B;
            IntPtr lParam = new IntPtr(VK_ESCAPE);
            // PostMessage queues the key-down and returns at once, so the cancel happens later on
            // Revit's own message loop and not inside this call.
            User32.PostMessage(RevitHwnd, WM_KEYDOWN, lParam, IntPtr.Zero);
        }

        /// <summary>
        /// 得到当前文档中处于激活状态的视图对象
        /// </summary>
        /// <param name="uidoc">当前文档</param>
        /// <returns></returns>
        static UIView GetActiveUiView(UIDocument uidoc)
        {
            //##1.得到当前Document下已经打开的View列表
            Autodesk.Revit.DB.View activeView = uidoc.Document.ActiveView;
            // Among the document's open UI views, finds the one whose ViewId equals the active
            // view's id. Returns null when none matches.
            IList<UIView> uiViewColl = uidoc.GetOpenUIViews();
            UIView activeUIView = null;
            //##2.查找处于激活状态的View;
            foreach (UIView uiView in uiViewColl)
            {
                if (uiView.ViewId.Equals(activeView.Id))
                {
                    activeUIView = uiView;
                    break;
                }
            }
            return activeUIView;
        }

        /// <summary>
        /// 时间间隔;
        /// </summary>
        static void EnableFinishTimer(int interval)
        {
            // The timer is created only once per Initialize, so only the first interval passed
            // after Initialize takes effect. For example, calls with 20 and then 50 both restart a
            // 20 ms timer.
            if (ClickFinishTimer == null)
            {
                ClickFinishTimer = new System.Timers.Timer(interval);
                // One-shot: each arming finishes the prompt at most once, and a later call
                // restarts the countdown.
                ClickFinishTimer.AutoReset = false;
                ClickFinishTimer.Elapsed += new ElapsedEventHandler(FinishTimer_Elapsed);
            }

            // Restarting an active one-shot timer resets its countdown, so repeated releases push
            // the finish back instead of stacking presses.
            ClickFinishTimer.Enabled = true;
            ClickFinishTimer.Start();
        }

        /// <summary>
        /// 计时结束时结束预选
        /// </summary>
        static void FinishTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread. It does nothing once both modes are off, so a timer
            // that fires after the pick has returned cannot press a button.
            if (bDoNormalReaction || bDoSHReaction)
                ClickFinish();
        }

        /// <summary>
        /// 时间间隔;
        /// </summary>
        static void EnableBoxPickTimer()
        {
            // Creates a one-shot 70 ms timer once per Initialize, in the same way as
            // EnableFinishTimer, and restarts it on each call.
            if (BoxPickTimer == null)
            {
                BoxPickTimer = new System.Timers.Timer(70);
                BoxPickTimer.AutoReset = false;
                BoxPickTimer.Elapsed += new ElapsedEventHandler(BoxPickTimer_Elapsed);
            }

            BoxPickTimer.Enabled = true;
            BoxPickTimer.Start();
        }

        /// <summary>
        /// 模拟框选
        /// </summary>
        static void BoxPickTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Replays a drag from boxStartPt to boxEndPt with synthetic mouse input, but only
            // while a single-element pick is active.
            if (bDoNormalReaction)
            {
                // Marks the input as ours first, so the mouse handlers skip the press and release
                // that this replay produces.
                bDealedByPlug = true;

                const int MOUSEEVENTF_LEFTDOWN = 0x0002;
                const int MOUSEEVENTF_LEFTUP = 0x0004;

                // Both points come from Cursor.Position, which is in screen coordinates, the same
                // space that SetCursorPos expects.
                User32.SetCursorPos(boxStartPt.X, boxStartPt.Y);
                User32.mouse_event(MOUSEEVENTF_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
                User32.mouse_event(MOUSEEVENTF_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
                // The 30 ms pause between press and release gives Revit time to register the press
                // before the cursor jumps to the end point.
                Thread.Sleep(30);
                User32.SetCursorPos(boxEndPt.X, boxEndPt.Y);
                User32.mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
                User32.mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);

                // Leaves box mode once the drag has been replayed.
                bBoxSelectMode = false;
            }
        }

        /// <summary>
        /// 在进行对象收集之前调用
        /// </summary>
        static void Initialize()
        {
            // Resets all shared state before a new pick, so flags or timers left by an earlier
            // pick cannot affect this one.
            NumOfFabParts = -1;
            // Old timers are only dropped, not stopped, and the Enable methods create new ones on
            // demand.
            ClickFinishTimer = null;
            BoxPickTimer = null;
            bBoxSelectMode = false;
            bMouseDown = false;
            // Each pick starts on the host model; PickObject reads this flag to choose the first
            // prompt.
            bPickLinked = false;//默认不开启链接模型捕捉;

            // Collects the ids of link instances whose loaded document path ends in ".rvt" or
            // ".RVT". Unloaded links, with no document, are skipped, and PickObject uses an empty
            // set to turn linked picking off.
            LinkInstanceIdCache.Clear();
            ElementClassFilter filter = new ElementClassFilter(typeof(RevitLinkInstance));
            IEnumerator<Element> iMemberS;
            foreach (Element elem in new FilteredElementCollector(UIDoc.Document).WherePasses(filter).ToElements())
            {
                RevitLinkInstance rlink = elem as RevitLinkInstance;
                // GetLinkDocument is called again for each check. Only instances that have a
                // loaded document reach the extension test.
                if (rlink.GetLinkDocument() != null)
                {
                    if (rlink.GetLinkDocument().PathName.EndsWith(".rvt") || rlink.GetLinkDocument().PathName.EndsWith(".RVT"))
                        LinkInstanceIdCache.Add(elem.Id.GetValue());
                }
            }

            //缓存其它需要过滤的对象
            OtherFilterIDCache.Clear();

            // Caches the ids of every element in the category given by this numeric value.
            ElementCategoryFilter filterCutboundary = new ElementCategoryFilter((BuiltInCategory)(-2000055));
            iMemberS = new FilteredElementCollector(UIDoc.Document).WherePasses(filterCutboundary).ToElements().GetEnumerator();
            while (iMemberS.MoveNext())
            {
                Element elem = iMemberS.Current;
                {
                    OtherFilterIDCache.Add(elem.Id.IntegerValue);
                }
            }

            // The view caches are emptied, so view ranges and boundary loops are computed again
            // for this pick.
            PlaneViewRangeCache.Clear();
            ViewCurveLoopCache.Clear();
        }

        /// <summary>
        /// 做一些收尾工作，防止相应域干扰其他的操作；
        /// </summary>
        static void End()
        {
            // Clears only the caches. The mode flags and timers are left for the callers and for
            // the next Initialize to reset.
            LinkInstanceIdCache.Clear();
            OtherFilterIDCache.Clear();
            PlaneViewRangeCache.Clear();
            ViewCurveLoopCache.Clear();
        }

        /// <summary>
        /// 收集某个框的边界内的当前视图中用户模型对象的引用列表;
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="inMainFilter"></param>
        /// <param name="outline"></param>
        /// <param name="bInside"></param>
        /// <param name="viewDir"></param>
        /// <param name="b3DView"></param>
        /// <returns></returns>
        private static List<Reference> FilterNonLinkElementsInBoxOfCurrentView(UIDocument uidoc, ISelectionFilter inMainFilter,
            Outline outline, bool bInside, XYZ viewDir, bool b3DView)
        {
            //如果当前 Outline 无效则直接返回，目前我们还没有处理这种情况，而是直接返回空值;
            if (outline == null)
                return null;

            // 如果当前无可用视图则直接返回;
            if (uidoc.ActiveView == null)
                return null;

            // Categories that are not model elements are collected here and then excluded through
            // the inverted multicategory filter below.
            List<BuiltInCategory> pExpOverride = new List<BuiltInCategory>();
            //排除与模型对象无关的类别;
            pExpOverride.Add(BuiltInCategory.OST_Lines);
            pExpOverride.Add(BuiltInCategory.OST_Cameras);
            pExpOverride.Add(BuiltInCategory.OST_Viewers);
            pExpOverride.Add((BuiltInCategory)(-2000501));
            pExpOverride.Add((BuiltInCategory)(-2008043));
            pExpOverride.Add((BuiltInCategory)(-2008015));

            // The second argument inverts the filter, so elements in the listed categories are
            // rejected and all others pass.
            ElementMulticategoryFilter filter0 = new ElementMulticategoryFilter(pExpOverride, true);

            List<Reference> pListToShow = new List<Reference>();

            ElementFilter filter;
            // With bInside set, elements must lie inside the box, which works like a window
            // selection; without it, touching the box is enough, which works like a crossing
            // selection.
            if (bInside)
            {
                if (!b3DView)
                {
                    //这里使用交集更加稳妥;
                    BoundingBoxIntersectsFilter intersfilter = new BoundingBoxIntersectsFilter(outline);
                    //让物件框延长一点（这个延长可能太长了，有些平行于看图方向的物件也会进来）
                    BoundingBoxXYZ bBoxXYZ = new BoundingBoxXYZ();
                    // The box is grown from the outline's minimum point to include its maximum
                    // point and both corners moved 100 feet along viewDir each way. For example,
                    // min (0,0,0), max (10,5,0) and viewDir (0,0,-1) give (0,0,-100) to
                    // (10,5,100).
                    bBoxXYZ.Max = outline.MinimumPoint;
                    bBoxXYZ.Min = outline.MinimumPoint;
                    //看图方向是从Max到Min
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MaximumPoint);
                    // Together with the intersect filter, an element must touch the outline and
                    // lie inside the deepened box, so items within 100 feet in front of or behind
                    // the 2D rectangle still count.
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MaximumPoint + viewDir * 100);
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MaximumPoint - viewDir * 100);
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MinimumPoint + viewDir * 100);
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MinimumPoint - viewDir * 100);
                    //这里我们使用Inside滤器，理由与上层是一样的;
                    BoundingBoxIsInsideFilter inFilter = new BoundingBoxIsInsideFilter(new Outline(bBoxXYZ.Min, bBoxXYZ.Max));
                    filter = new LogicalAndFilter(intersfilter, inFilter);
                }
                else
                {
                    //在 3D 视图中直接使用 Inside 过滤器;
                    filter = new BoundingBoxIsInsideFilter(outline);
                }
            }
            else
            {
                // Crossing mode: any element whose bounding box touches the outline passes.
                filter = new BoundingBoxIntersectsFilter(outline);
            }

            // The collector is limited to the active view, so only elements that this view shows
            // can be returned.
            FilteredElementCollector collector = new FilteredElementCollector(uidoc.Document, uidoc.ActiveView.Id);
            collector = collector.WhereElementIsNotElementType().WherePasses(filter0).WherePasses(filter);

            IEnumerator<Element> ElementEnum = collector.ToElements().GetEnumerator();
            while (ElementEnum.MoveNext())
            {
                Element elem = ElementEnum.Current;
                // A null filter accepts everything. Otherwise the element-level test decides, and
                // AllowReference is not called here.
                if (inMainFilter != null && !inMainFilter.AllowElement(elem))
                    continue;

                // Each reference is built from the host element itself, so the LinkedElementId of
                // these references is not set.
                Reference reRef = new Reference(elem);
                pListToShow.Add(reRef);
            }
            return pListToShow;
        }

        /// <summary>
        /// 收集某个框的边界内的链接模型所有对象的引用列表;
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="linkInstance"></param>
        /// <param name="inlinkFilter"></param>
        /// <param name="outline"></param>
        /// <returns></returns>
        private static List<Reference> FilterLinkElementsInBoxOfCurrentView(UIDocument uidoc, RevitLinkInstance linkInstance,
            ISelectionFilter inlinkFilter, Outline outline, bool bInside, XYZ viewDir, bool b3DView)
        {
            //如果当前 Outline 无效则直接返回，目前我们还没有处理这种情况，而是直接返回空值;
            if (linkInstance == null || outline == null)
                return null;

            // 如果当前无可用视图则直接返回;
            Autodesk.Revit.DB.View curView = uidoc.ActiveView;
            if (uidoc.ActiveView == null)
                return null;

            // Returns null if the link instance, the outline or the active view is missing, and an
            // empty list when nothing qualifies.
            List<Reference> pListToShow = new List<Reference>();
            ElementFilter filter;
            // The same window and crossing rules as in the host version apply, including the
            // 100-foot deepening along viewDir outside 3D views.
            if (bInside)
            {
                if (!b3DView)
                {
                    //这里使用交集更加稳妥;
                    BoundingBoxIntersectsFilter intersfilter = new BoundingBoxIntersectsFilter(outline);
                    //让物件框延长一点（这个延长可能太长了，有些平行于看图方向的物件也会进来）

                    BoundingBoxXYZ bBoxXYZ = new BoundingBoxXYZ();
                    // The outline and viewDir are used as given against the link document's
                    // elements, without any transform from the instance.
                    bBoxXYZ.Max = outline.MinimumPoint;
                    bBoxXYZ.Min = outline.MinimumPoint;
                    //看图方向是从Max到Min
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MaximumPoint);
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MaximumPoint + viewDir * 100);
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MaximumPoint - viewDir * 100);
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MinimumPoint + viewDir * 100);
                    Module1.ExpandBoundingBox(bBoxXYZ, outline.MinimumPoint - viewDir * 100);

                    //这里我们使用Inside滤器，理由与上层是一样的;
                    BoundingBoxIsInsideFilter inFilter = new BoundingBoxIsInsideFilter(new Outline(bBoxXYZ.Min, bBoxXYZ.Max));

                    filter = new LogicalAndFilter(intersfilter, inFilter);
                }
                else
                {
                    //在 3D 视图中直接使用 Inside 过滤器;
                    filter = new BoundingBoxIsInsideFilter(outline);
                }
            }
            else
            {
                // Crossing mode for linked elements: touching the outline is enough.
                filter = new BoundingBoxIntersectsFilter(outline);
            }

            //排除与模型对象无关的类别以及当前视图中不可见的类别;
            List<BuiltInCategory> pExpOverride = new List<BuiltInCategory>();
            pExpOverride.Add(BuiltInCategory.OST_Lines);
            pExpOverride.Add(BuiltInCategory.OST_Cameras);
            pExpOverride.Add(BuiltInCategory.OST_Viewers);
            pExpOverride.Add((BuiltInCategory)(-2000501));
            pExpOverride.Add((BuiltInCategory)(-2008043));
            pExpOverride.Add((BuiltInCategory)(-2008015));

            //类别的额外可视性判断；
            foreach (Category cate in uidoc.Document.Settings.Categories)
            {
                //是否可见;
                if (cate.get_Visible(curView))
                    continue;
                //得到可见性属性;
                BuiltInCategory elemCateId = ElemId.GetCategoryValue(cate.Id);
                // Any category that is hidden in the active view is also excluded, using the
                // BuiltInCategory that ElemId.GetCategoryValue returns for its id.
                if (!pExpOverride.Contains(elemCateId))
                    pExpOverride.Add(elemCateId);
            }

            // The collector below covers the whole link document rather than one view, so view
            // visibility has to be handled through these category exclusions.
            ElementMulticategoryFilter filter0 = new ElementMulticategoryFilter(pExpOverride, true);

            // No view is passed here, so elements that are hidden for reasons other than their
            // category can still be returned.
            FilteredElementCollector collector = new FilteredElementCollector(linkInstance.GetLinkDocument());
            collector = collector.WhereElementIsNotElementType().WherePasses(filter0).WherePasses(filter);

            IList<Element> pElems = collector.ToElements();
            //Key：Category;
            //value:是否需要过滤;
            Dictionary<Category, bool> categoryCache = new Dictionary<Category, bool>();

            //执行逻辑数据过滤;
            foreach (Element elem in pElems)
            {
                //应该获取顶层的参数，这样可通过检查它的可见性决定是否进行后续过滤；
                Category cate = elem.Category;
                // Elements without a category, such as some internal elements, are skipped.
                if (cate == null)
                    continue;
                // The visibility result is cached per category, so the chain of parent categories
                // is checked once for each category, however many elements share it.
                if (categoryCache.ContainsKey(cate))
                {
                    if (categoryCache[cate])
                        continue;
                }
                else
                {
                    // Walks from the category up through its parents and stops at the first one
                    // hidden in the view. For example, a subcategory whose parent is hidden counts
                    // as hidden.
                    Category curCategory = cate;
                    bool nonVis = false;
                    //看到顶层;
                    while (curCategory != null && !nonVis)
                    {
                        // Category.get_Visible with the active view reports whether that category
                        // is shown in the view.
                        nonVis = !curCategory.get_Visible(curView);
                        curCategory = curCategory.Parent;
                    }
                    //每个父类只检测一次，到达顶层父则类直接终止;
                    categoryCache.Add(cate, nonVis);
                    if (nonVis)
                        continue;
                }
                //用户外部过滤器的应用;
                Reference reRef = new Reference(elem);
                // CreateLinkReference turns the link-document reference into one that can be used
                // in the host document through this instance, which is the form AllowReference and
                // the prompts work with.
                reRef = reRef.CreateLinkReference(linkInstance);
                // XYZ.Zero is passed because a box selection has no pick point.
                if (inlinkFilter != null && !inlinkFilter.AllowReference(reRef, XYZ.Zero))
                    continue;
                pListToShow.Add(reRef);
            }
            return pListToShow;
        }

        /// <summary>
        /// Builds a string key for a reference that tells host references apart from linked ones.
        /// </summary>
        private static string GetUniqueIdOfReference(Reference refe)
        {
            // ElementId.ToString gives the integer value. For a host reference, the key is only
            // that number, for example "123".
            string id = refe.ElementId.ToString();
            // For a linked reference, the linked element's id is appended with no separator, for
            // example 123 and 45 give "12345".
            if (!refe.LinkedElementId.IsNullOrInvalid())
                id += refe.LinkedElementId.ToString();
            return id;
        }
        #endregion
    }
    #endregion
}
