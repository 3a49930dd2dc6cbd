/*
 * Connects a Revit add-in's clash commands and Revit events to the shared RevitClashManager, with
 * all per-document settings keyed by Document.GetHashCode(). RunClashSelection and RunExportToBCF
 * disable the ribbon and show the settings dialog, the report-range dialog or both. They apply the
 * choices through ClashSettingInner and build report data through ClashBCFInner, then subscribe or
 * unsubscribe real-time tracking to match the stored real-time flag. In real-time mode,
 * DocumentChanged_API records each committed transaction's element ids on four parallel stacks. On
 * undo, redo or rollback it recomputes clashes for the affected ids and gathers what needs
 * redrawing in m_undoDrawingData. OnIdling_API later performs that redraw in its own transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RalreRen;
using RalreRen.Dc3dRender;
using ZenvaTo;
using BelviLix.Plugins.Clash.UI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using Autodesk.Windows;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using System.Linq;

namespace Welvidor.BelviLix.ClashDetection
{
    /// <summary>
    ///     接口类
    /// </summary>
    public class ClashInterface
    {
        /// <summary>
        /// Holds the manager returned by the last GetClashManager call; it is overwritten on every
        /// call.
        /// </summary>
        private static RalreRen.RevitClashManager m_clashManager;

        public static RalreRen.RevitClashManager GetClashManager()
        {
            // Each call fetches the manager again, so every GetClashManager() use in this class
            // goes through this step.
            m_clashManager = RevitClashManager.GetClashManager();
            // The selection trees list direct shapes under this family name, on the clash path as on the clearance one.
            if (RevitClashManager.m_familyNameForDirectShape == null)
            {
                // Assigned only while unset, so a name that is already set is kept.
                RevitClashManager.m_familyNameForDirectShape = MCClashRes.UI_Other;
            }
            return m_clashManager;
        }

        public static void SubscribeRevitEvent(UIDocument uiDoc)
        {
            // The flag keeps DocumentClosing_API from being added more than once per session;
            // nothing in this class clears it.
            if (!BHasSubscribedRevitEvent)
            {
                uiDoc.Document.Application.DocumentClosing += DocumentClosing_API;
                BHasSubscribedRevitEvent = true;
            }
        }

        /// <summary>
        /// 订阅实时线程的消息
        /// </summary>
        /// <param name="uiDoc"></param>
        public static void SubscribeRevitEventForClash(UIDocument uiDoc)
        {
            // The updater is created once and reused by later subscribe calls.
            if (m_clashUpdater == null)
            {
                m_clashUpdater = new ClashUpdater(uiDoc.Document.Application.ActiveAddInId);
            }
            if (m_clashUpdater != null)
            {
                // Registration and triggers are added only the first time; after
                // UnSubscribeRevitEventForClash the updater stays registered, so a later subscribe
                // only re-enables it.
                if (!UpdaterRegistry.IsUpdaterRegistered(m_clashUpdater.GetUpdaterId()))
                {
                    // The second argument registers the updater as optional.
                    UpdaterRegistry.RegisterUpdater(m_clashUpdater, true);
                    List<ElementFilter> lstEnableCateFilter = new List<ElementFilter>();
                    // Builds one category filter per available category, which are OR'ed below so
                    // that a change in any of them fires the updater.
                    foreach (BuiltInCategory categoryId in CategoryManager.GetAllAvailableCategorys())
                    {
                        lstEnableCateFilter.Add(new ElementCategoryFilter(categoryId));
                    }
                    LogicalOrFilter filterEnableCategory = new LogicalOrFilter(lstEnableCateFilter);
                    // The inverted ElementIsElementTypeFilter keeps element instances and excludes
                    // element types, so the trigger reacts only to instances of the listed
                    // categories.
                    LogicalAndFilter filter = new LogicalAndFilter(new ElementIsElementTypeFilter(true), filterEnableCategory);
                    //增加element相关过滤器
                    ChangeType changeType = ChangeType.ConcatenateChangeTypes(Element.GetChangeTypeAny(), Element.GetChangeTypeElementAddition());
                    // The combined change type covers any change to an element, plus additions and
                    // deletions.
                    changeType = ChangeType.ConcatenateChangeTypes(changeType, Element.GetChangeTypeElementDeletion());
                    UpdaterRegistry.AddTrigger(m_clashUpdater.GetUpdaterId(), filter, changeType);
                    //增加分阶段过滤器
                    ElementCategoryFilter categoryFilterPhase = new ElementCategoryFilter(BuiltInCategory.OST_Phases);
                    // Phase elements get the same change type, so editing phases also notifies the
                    // updater.
                    UpdaterRegistry.AddTrigger(m_clashUpdater.GetUpdaterId(), categoryFilterPhase, changeType);
                }
                if (!UpdaterRegistry.IsUpdaterEnabled(m_clashUpdater.GetUpdaterId()))
                {
                    UpdaterRegistry.EnableUpdater(m_clashUpdater.GetUpdaterId());
                }
            }
            // These handlers are added on each call; the callers use BHasSubscribedRevitForClash
            // so that the call happens once per subscribe/unsubscribe cycle.
            uiDoc.Document.Application.DocumentChanged += DocumentChanged_API;
            uiDoc.Application.Idling += OnIdling_API;
        }

        /// <summary>
        /// 订阅实时线程的消息
        /// </summary>
        /// <param name="uiDoc"></param>
        public static void UnSubscribeRevitEventForClash(UIDocument uiDoc)
        {
            if (m_clashUpdater != null)
            {
                // Only disables the updater; its registration and triggers remain for the next
                // subscribe.
                UpdaterRegistry.DisableUpdater(m_clashUpdater.GetUpdaterId());
            }
            uiDoc.Document.Application.DocumentChanged -= DocumentChanged_API;
            uiDoc.Application.Idling -= OnIdling_API;
        }


        /// <summary>
        /// 处理空闲状态绘制逻辑
        /// </summary>
        public static void OnIdling_API(object sender, IdlingEventArgs args)
        {
            // Non-null only after an undo, redo or rollback was processed in DocumentChanged_API;
            // the redraw is deferred to idle time because a DocumentChanged handler may not modify
            // the document.
            if (m_undoDrawingData != null)
            {
                // If the document was never initialized or real-time was switched off in the
                // meantime, the pending data is dropped without drawing.
                if (GetClashManager().IsInitialized(m_undoDrawingData.CurrentDoc)
                    && GetClashManager().GetClashSettingData().GetRealTimeON(m_undoDrawingData.CurrentDoc.GetHashCode()))
                {
                    Transaction trans = new Transaction(m_undoDrawingData.CurrentDoc);
                    if (trans.Start("Draw Clash") == TransactionStatus.Started)
                    {
                        try
                        {
                            // The cached drawing is removed before only the collected links and
                            // elements are redrawn.
                            GetClashManager().RemoveClashCacheDraw(m_undoDrawingData.CurrentDoc);
                            GetClashManager().DrawClashDrawInRange(m_undoDrawingData.CurrentDoc, m_undoDrawingData.RelatedLinks, m_undoDrawingData.RelatedElements);
                            trans.Commit();
                        }
                        catch (Exception e)
                        {
                            // Rolls back any partial drawing so that a failed redraw leaves no
                            // half-applied changes.
                            trans.RollBack();
                        }

                    }
                    // Dispose runs only if UndoDrawingData implements IDisposable.
                    if (m_undoDrawingData is IDisposable)
                    {
                        ((IDisposable)m_undoDrawingData).Dispose();
                    }
                    m_undoDrawingData = null;
                    // Clears the transaction history along with the pending data, so recording
                    // starts again from the current state.
                    m_transactionNames.Clear();
                    m_lastAddedIds.Clear();
                    m_lastModofiedIds.Clear();
                    m_lastDeletedIds.Clear();

                }
                else
                {
                    if (m_undoDrawingData is IDisposable)
                    {
                        ((IDisposable)m_undoDrawingData).Dispose();
                    }
                    m_undoDrawingData = null;
                    m_transactionNames.Clear();
                    m_lastAddedIds.Clear();
                    m_lastModofiedIds.Clear();
                    m_lastDeletedIds.Clear();
                }
            }
        }

        /// <summary>
        /// 监控变更关系
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public static void DocumentChanged_API(object sender, DocumentChangedEventArgs args)
        {
            // Events for documents whose real-time flag is off are ignored entirely.
            Document doc = args.GetDocument();
            if (doc != null)
            {
                if (GetClashManager().GetClashSettingData().GetRealTimeON(doc.GetHashCode()))
                {
                    //存储undo和redo相应的事件id
                    IList<String> listTransactionNames = args.GetTransactionNames();
                    // A commit adds one entry to each of the four stacks, which keeps them in
                    // lockstep: the same depth in every stack belongs to the same transaction.
                    if (args.Operation == UndoOperation.TransactionCommitted)
                    {
                        ICollection<ElementId> addIds = args.GetAddedElementIds();
                        ICollection<ElementId> modofiedIds = args.GetModifiedElementIds();
                        ICollection<ElementId> deletedIds = args.GetDeletedElementIds();
                        //最大允许存储15个

                        if (m_transactionNames.Count == 15)
                        {
                            // At 15 entries the oldest entry is removed from the bottom of every
                            // stack before the push below, so each stack keeps at most the 15
                            // newest transactions; for example, 15 entries become 14 and then 15
                            // again.
                            DropOldest(m_lastAddedIds);
                            DropOldest(m_lastModofiedIds);
                            DropOldest(m_lastDeletedIds);
                            DropOldest(m_transactionNames);
                        }
                        //替换重新计算的元素id
                        if (m_updaterAddIds != null)
                        {
                            // Ids gathered in the m_updater fields are recorded for this
                            // transaction; otherwise empty lists are pushed so that the id stacks
                            // stay aligned with m_transactionNames.
                            m_lastAddedIds.Push(m_updaterAddIds);
                            m_lastModofiedIds.Push(m_updaterModofiedIds);
                            m_lastDeletedIds.Push(m_updaterDeletedIds);
                        }
                        else
                        {
                            m_lastAddedIds.Push(new List<ElementId>());
                            m_lastModofiedIds.Push(new List<ElementId>());
                            m_lastDeletedIds.Push(new List<ElementId>());
                        }
                        // Reset so that the next transaction does not reuse these ids.
                        m_updaterAddIds = null;
                        m_updaterModofiedIds = null;
                        m_updaterDeletedIds = null;


                        // Only the first transaction name is stored; a single space is stored when
                        // there is none, so that every id entry still has a matching name.
                        if (listTransactionNames.Count != 0)
                        {
                            m_transactionNames.Push(listTransactionNames[0]);
                        }
                        else
                        {
                            m_transactionNames.Push(" ");
                        }
                    }
                    else if (args.Operation == UndoOperation.TransactionRedone || args.Operation == UndoOperation.TransactionUndone)
                    {
                        try
                        {

                            Document document = args.GetDocument();
                            // Undo or redo before the first clash initialization has nothing to
                            // recompute.
                            if (!GetClashManager().IsInitialized(document))
                            {
                                return;
                            }

                            List<ElementId> lstDeleteId = new List<ElementId>();
                            List<ElementId> lstModifyId = new List<ElementId>();
                            List<ElementId> lstAddId = new List<ElementId>();
                            // An undo that arrives while updater ids are still pending uses those
                            // ids directly instead of the history, then clears them.
                            if (args.Operation == UndoOperation.TransactionUndone && m_updaterAddIds != null)
                            {
                                lstAddId.AddRange(m_updaterAddIds);
                                lstModifyId.AddRange(m_updaterModofiedIds);
                                lstDeleteId.AddRange(m_updaterDeletedIds);
                                m_updaterAddIds = null;
                                m_updaterModofiedIds = null;
                                m_updaterDeletedIds = null;
                            }
                            else
                            {
                                // For each name Revit reports, the top recorded name is popped. On
                                // a match, the top entry of each id stack is popped and merged
                                // without duplicates; on a mismatch, the name is pushed back and
                                // no ids are taken. Example: top "Move" and reported ["Move"]
                                // merges that transaction's ids, while reported ["Copy"] leaves
                                // the stacks unchanged.
                                for (int index = 0; index < listTransactionNames.Count; index++)
                                {
                                    String name = m_transactionNames.Pop();
                                    if (listTransactionNames[index] != name)
                                    {
                                        m_transactionNames.Push(name);
                                        continue;
                                    }
                                    else
                                    {
                                        ICollection<ElementId> popAddedList = m_lastAddedIds.Pop();
                                        foreach (ElementId eleId in popAddedList)
                                        {
                                            if (!lstAddId.Contains(eleId))
                                            {
                                                lstAddId.Add(eleId);

                                            }
                                        }

                                        ICollection<ElementId> popModifyList = m_lastModofiedIds.Pop();
                                        //修改列表里还包含了属性修改的
                                        foreach (ElementId eleId in popModifyList)
                                        {
                                            if (!lstModifyId.Contains(eleId))
                                            {
                                                lstModifyId.Add(eleId);
                                            }
                                        }

                                        ICollection<ElementId> popDeletedList = m_lastDeletedIds.Pop();
                                        foreach (ElementId eleId in popDeletedList)
                                        {
                                            if (!lstDeleteId.Contains(eleId))
                                            {
                                                lstDeleteId.Add(eleId);
                                            }
                                        }
                                    }
                                }
                            }
                            // When nothing is affected there is no recompute and no redraw.
                            if (lstDeleteId.Count == 0 && lstModifyId.Count == 0 && lstAddId.Count == 0)
                            {
                                return;
                            }


                            List<String> relatedLinks = new List<string>();
                            Dictionary<String, List<String>> mapLinkIdToEleIds = new Dictionary<String, List<String>>();
                            if (GetClashManager().GetClashSettingData().GetRealTimeON(document.GetHashCode()))
                            {
                                // Ids are passed in the order deleted, modified, added;
                                // relatedLinks and mapLinkIdToEleIds are read afterwards to decide
                                // which links and elements OnIdling_API redraws.
                                GetClashManager().ClashDealRealTime(document, lstDeleteId, lstModifyId, lstAddId, false, relatedLinks, mapLinkIdToEleIds);
                            }
                            else
                            {
                                GetClashManager().RemoveEleIdToUnqueIdCache(document, lstAddId);
                            }

                            // Pending redraw data accumulates across several change events until
                            // the next idle call handles it.
                            if (m_undoDrawingData == null)
                            {
                                m_undoDrawingData = new UndoDrawingData();
                            }
                            // The document from the latest event is the one drawn at idle time.
                            m_undoDrawingData.CurrentDoc = document;
                            foreach (String linkId in relatedLinks)
                            {
                                // Link ids are merged without duplicates, so repeated undos
                                // touching the same link add it once.
                                if (!m_undoDrawingData.RelatedLinks.Contains(linkId))
                                {
                                    m_undoDrawingData.RelatedLinks.Add(linkId);
                                }
                            }
                            foreach (KeyValuePair<String, List<String>> pair in mapLinkIdToEleIds)
                            {
                                String linkId = pair.Key;
                                // Element ids are merged per link, creating the link's list on
                                // first sight and skipping ids already present.
                                if (!m_undoDrawingData.RelatedElements.ContainsKey(linkId))
                                {
                                    m_undoDrawingData.RelatedElements.Add(linkId, new List<String>());
                                }
                                List<String> dupIds = m_undoDrawingData.RelatedElements[linkId];
                                foreach (String strId in pair.Value)
                                {
                                    if (!dupIds.Contains(strId))
                                    {
                                        dupIds.Add(strId);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                        }
                    }
                    else if (args.Operation == UndoOperation.TransactionGroupRolledBack || args.Operation == UndoOperation.TransactionRolledBack)
                    {
                        //增加处理因操作失败，导致直接将元素移除当前文档的情况。
                        try
                        {
                            // Rolled-back transactions were never committed, so they have no
                            // recorded entry; the event's own id sets are used instead of the
                            // history.
                            if (!GetClashManager().IsInitialized(doc))
                            {
                                return;
                            }
                            List<String> relatedLinks = new List<string>();
                            Dictionary<String, List<String>> mapLinkIdToEleIds = new Dictionary<String, List<String>>();

                            if (GetClashManager().GetClashSettingData().GetRealTimeON(doc.GetHashCode()))
                            {
                                // Here the ids are passed in the order added, modified, deleted,
                                // straight from the event.
                                GetClashManager().ClashDealRealTime(doc, args.GetAddedElementIds(), args.GetModifiedElementIds(), args.GetDeletedElementIds(), false, relatedLinks, mapLinkIdToEleIds);
                            }
                            else
                            {
                                GetClashManager().RemoveEleIdToUnqueIdCache(doc, args.GetDeletedElementIds());
                            }

                            if (m_undoDrawingData == null)
                            {
                                m_undoDrawingData = new UndoDrawingData();
                            }
                            // The same merge into the pending redraw data as in the undo/redo
                            // branch follows.
                            m_undoDrawingData.CurrentDoc = doc;
                            foreach (String linkId in relatedLinks)
                            {
                                if (!m_undoDrawingData.RelatedLinks.Contains(linkId))
                                {
                                    m_undoDrawingData.RelatedLinks.Add(linkId);
                                }
                            }
                            foreach (KeyValuePair<String, List<String>> pair in mapLinkIdToEleIds)
                            {
                                String linkId = pair.Key;
                                if (!m_undoDrawingData.RelatedElements.ContainsKey(linkId))
                                {
                                    m_undoDrawingData.RelatedElements.Add(linkId, new List<String>());
                                }
                                List<String> dupIds = m_undoDrawingData.RelatedElements[linkId];
                                foreach (String strId in pair.Value)
                                {
                                    if (!dupIds.Contains(strId))
                                    {
                                        dupIds.Add(strId);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 关闭文档时删除缓存
        /// </summary>
        public static void DocumentClosing_API(object sender, DocumentClosingEventArgs args)
        {
            // Removes the DirectContext3D render business with this id for the closing document,
            // then drops that document's clash database.
            Guid dcserverguiddc3dserver = new Guid("87a583b2-95e5-4b4d-8457-445efdc12ec1");
            DirectContext3DServerManager.Instance.RemoveRenderBusiness(args.Document, dcserverguiddc3dserver);
            GetClashManager().RemoveDatabase(args.Document);
        }

        /// <summary>
        /// 打开冲突检测界面
        /// </summary>
        /// <param name="_doc"></param>
        /// <returns></returns>
        public static ClashCommandData RunClashSelection(UIDocument _uidoc)
        {
            // Ensures DocumentClosing_API is attached before any per-document data is created.
            SubscribeRevitEvent(_uidoc);

            // 不显示ribbonpanel
            RibbonControl ribbon = ComponentManager.Ribbon;
            // Disables the ribbon while the modal dialog runs. RibbonState.SetPanelsEnabled(true)
            // restores the UI on every exit path.
            if (ribbon != null)
            {
                ribbon.IsPanelEnabled = false;
            }

            try
            {
                Document _doc = _uidoc.Document;
                // The draw style is initialized from this document's stored configuration before
                // the dialog opens.
                ConfigureData configData = GetClashManager().GetClashSettingData().GetConfigureData(_doc.GetHashCode());
                ClashDrawInterface.InitClashResultDrawStyleInTransaction(_doc, configData);

                ClashCommandData outData = new ClashCommandData();
                // Close is the default result, kept if the dialog is cancelled or returns anything
                // else.
                outData.eventid = eventCmd.close;
                // 创建模态窗口
                ClashSelectionDirector newClashTool = new ClashSelectionDirector(_uidoc, GetClashManager().GetClashSettingData());
                IntPtr omainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
                // Shows the settings dialog modally with Revit's main window as owner; the
                // dialog's results are read from its public fields afterwards.
                newClashTool.showDialog(omainWindowHandle, true);
                UIReturnType eType = newClashTool.m_ReturnType;
                try
                {
                    // Update and UpdateAndBCF both store the category and family selection and
                    // apply the settings; only UpdateAndBCF continues to the report dialog.
                    if (eType == UIReturnType.Update)
                    {
                        // 更新
                        // 记录已选CategoryName集合和FamilyName集合
                        GetClashManager().UpdateCategoryAndFamilyInDoc(_uidoc.Document, newClashTool.m_treeFilterCollector);
                        outData.eventid = eventCmd.close;
                        ClashSettingInner(_uidoc, newClashTool.m_treeFilterCollector, newClashTool.m_configureData, newClashTool.m_IsRealTimeChecked, newClashTool.m_ViewRanges, newClashTool.m_IsIncludeClosedWorksetChecked);
                    }
                    else if (eType == UIReturnType.UpdateAndBCF)
                    {
                        // 记录已选CategoryName集合和FamilyName集合
                        GetClashManager().UpdateCategoryAndFamilyInDoc(_uidoc.Document, newClashTool.m_treeFilterCollector);
                        outData.eventid = eventCmd.bcfreport;
                        ClashSettingInner(_uidoc, newClashTool.m_treeFilterCollector, newClashTool.m_configureData, newClashTool.m_IsRealTimeChecked, newClashTool.m_ViewRanges, newClashTool.m_IsIncludeClosedWorksetChecked);
                        // The value is not-real-time: in real-time mode ClashSettingInner has
                        // already built the full-model database.
                        bool bCalculate = !newClashTool.m_IsRealTimeChecked;
                        // The whole result is replaced by ClashBCFInner's output, including its
                        // eventid and clashes.
                        outData = ClashBCFInner(_uidoc, bCalculate);//update and export
                    }
                    else
                    {
                        outData.eventid = eventCmd.close;
                    }
                }
                catch (ProgressCancelException)
                {
                    // A cancelled progress run ends the command as a plain close; the subscription
                    // is still reconciled below.
                    outData.eventid = eventCmd.close;
                }
                // Reconciles event subscription with the real-time flag just stored for this
                // document; the single global flag keeps subscribe and unsubscribe calls paired.
                if (GetClashManager().GetClashSettingData().GetRealTimeON(_doc.GetHashCode()))
                {
                    if (!BHasSubscribedRevitForClash)
                    {
                        SubscribeRevitEventForClash(_uidoc);
                        BHasSubscribedRevitForClash = true;
                    }
                }
                else
                {
                    if (BHasSubscribedRevitForClash)
                    {
                        UnSubscribeRevitEventForClash(_uidoc);
                        BHasSubscribedRevitForClash = false;
                    }
                }
                RibbonState.SetPanelsEnabled(true);
                return outData;
            }
            catch (Exception)
            {
                RibbonState.SetPanelsEnabled(true);
                // Rethrows after restoring the ribbon, so callers still see the original failure.
                throw;
            }
        }


        /// <summary>
        /// 创建ZIP包
        /// </summary>
        /// <param name="_doc"></param>
        /// <returns></returns>
        public static ClashCommandData RunExportToBCF(UIDocument _uidoc)
        {
            //在创建或打开文件时订阅事件
            SubscribeRevitEvent(_uidoc);

            // 不显示ribbonpanel
            RibbonControl ribbon = ComponentManager.Ribbon;
            if (ribbon != null)
            {
                ribbon.IsPanelEnabled = false;
            }

            //是否打开冲突检测报告
            ClashCommandData returnData = new ClashCommandData();
            // Close is the default result, returned when no report is produced.
            returnData.eventid = eventCmd.close;

            try
            {
                Document doc = _uidoc.Document;
                ConfigureData configData = GetClashManager().GetClashSettingData().GetConfigureData(doc.GetHashCode());
                ClashDrawInterface.InitClashResultDrawStyleInTransaction(doc, configData);
                try
                {
                    //记录是否是导出BCF或是其它操作
                    bool bIsBCFReport = true;
                    // A document with no stored tree filter collector has never had clash
                    // settings, so the user is told and the settings dialog is shown first.
                    if (GetClashManager().GetClashSettingData().GetTreeFilterCollector(doc.GetHashCode()) == null)
                    {
                        MessageBox.Show(MCClashRes.UI_ClashSetPrompt, "BelviLix");
                        ClashSelectionDirector newClashTool = new ClashSelectionDirector(_uidoc, GetClashManager().GetClashSettingData());
                        IntPtr omainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
                        newClashTool.showDialog(omainWindowHandle, false);
                        UIReturnType eType = newClashTool.m_ReturnType;
                        if (eType == UIReturnType.Update || eType == UIReturnType.UpdateAndBCF)
                        {

                            ClashSettingInner(_uidoc, newClashTool.m_treeFilterCollector, newClashTool.m_configureData, newClashTool.m_IsRealTimeChecked, newClashTool.m_ViewRanges, newClashTool.m_IsIncludeClosedWorksetChecked);
                        }
                        else
                        {
                            // Cancelling the settings dialog skips the report but still runs the
                            // subscription step below.
                            bIsBCFReport = false;
                        }
                    }
                    //BCF组织和BCF交互都需要这些判断，容错用
                    ClashSettingData settingData = GetClashManager().GetClashSettingData();
                    // If the document is not initialized while real-time is on, the stored
                    // settings are applied again to rebuild its database before reporting.
                    if (!GetClashManager().IsInitialized(doc) && settingData.GetRealTimeON(doc.GetHashCode()))
                    {
                        ClashSettingInner(_uidoc, settingData.GetTreeFilterCollector(doc.GetHashCode()), settingData.GetConfigureData(doc.GetHashCode()), settingData.GetRealTimeON(doc.GetHashCode()), settingData.GetViewRange(doc.GetHashCode()), settingData.GetInculdeClosedWorkset(doc.GetHashCode()));
                    }
                    if (bIsBCFReport)
                    {
                        // Passes not-real-time, as in RunClashSelection.
                        bool bCalculate = !GetClashManager().GetClashSettingData().GetRealTimeON(doc.GetHashCode());
                        returnData = ClashBCFInner(_uidoc, bCalculate);
                    }
                }
                catch (ProgressCancelException)
                {
                    returnData.eventid = eventCmd.close;
                }

                // Reconciles the real-time subscription with the stored flag on every
                // non-exception path, report or not.
                if (GetClashManager().GetClashSettingData().GetRealTimeON(doc.GetHashCode()))
                {
                    if (!BHasSubscribedRevitForClash)
                    {
                        SubscribeRevitEventForClash(_uidoc);
                        BHasSubscribedRevitForClash = true;
                    }
                }
                else
                {
                    // 非实时线程
                    if (BHasSubscribedRevitForClash)
                    {
                        UnSubscribeRevitEventForClash(_uidoc);
                        BHasSubscribedRevitForClash = false;
                    }
                }
                RibbonState.SetPanelsEnabled(true);
                return returnData;
            }
            catch (Exception e)
            {
                RibbonState.SetPanelsEnabled(true);
                throw e;
            }
        }

        /// <summary>
        ///     更新状态
        /// </summary>
        /// <param name="_doc"></param>
        /// <param name="clashes"></param>
        public static void UpdateClashes(Document _doc, List<ClashData> clashes)
        {
            // Null or empty input changes nothing.
            if (_doc == null || clashes == null || clashes.Count == 0)
            {
                return;
            }
            //对相关元素进行计算
            //整理选择元素集合
            Dictionary<String, HashSet<String>> objectDictionary = new Dictionary<string, HashSet<string>>();
            // First groups both elements of every clash by link id so that the database is
            // refreshed only for the involved elements.
            foreach (ClashData clash in clashes)
            {
                string strLink2Id = null;
                string strEle2UniqueId = null;
                string strLink1Id = null;
                string strEle1UniqueId = null;
                // Each pair is (element unique id, link id), as built in ClashBCFInner; the first
                // pair becomes element 1, the second element 2, and any further pairs are ignored.
                foreach (KeyValuePair<string, string> idPair in clash.clashElementIds)
                {
                    if (strEle1UniqueId == null)
                    {
                        strEle1UniqueId = idPair.Key;
                        strLink1Id = idPair.Value;
                    }
                    else if (strEle2UniqueId == null)
                    {
                        strEle2UniqueId = idPair.Key;
                        strLink2Id = idPair.Value;
                    }
                }
                // Example: pairs ("A","L0") and ("B","L1") give L0:{A} and L1:{B}; if both share
                // link L0, the set becomes L0:{A,B}.
                if (!objectDictionary.ContainsKey(strLink1Id))
                {
                    objectDictionary.Add(strLink1Id, new HashSet<string>());
                }
                // The inequality avoids adding the same link key twice when both elements share a
                // link.
                if (strLink1Id != strLink2Id && !objectDictionary.ContainsKey(strLink2Id))
                {
                    objectDictionary.Add(strLink2Id, new HashSet<string>());
                }
                objectDictionary[strLink1Id].Add(strEle1UniqueId);
                objectDictionary[strLink2Id].Add(strEle2UniqueId);
            }
            // The database is refreshed for just these elements before each clash is tested again
            // below.
            GetClashManager().UpdateDatabase(_doc, objectDictionary, false, false, false, true);
            //是否碰撞，是否硬性碰撞
            foreach (ClashData clash in clashes)
            {
                string strEle1UniqueId = null;
                string strLink1Id = null;
                string strEle2UniqueId = null;
                string strLink2Id = null;
                foreach (KeyValuePair<string, string> idPair in clash.clashElementIds)
                {
                    if (strEle1UniqueId == null)
                    {
                        strEle1UniqueId = idPair.Key;
                        strLink1Id = idPair.Value;
                    }
                    else if (strEle2UniqueId == null)
                    {
                        strEle2UniqueId = idPair.Key;
                        strLink2Id = idPair.Value;
                    }
                }
                // IsClashed reports the hard or soft kind through this ref flag, which starts as
                // true.
                bool bIsHardClash = true;
                if (!GetClashManager().IsClashed(_doc, strLink1Id, strEle1UniqueId, strLink2Id, strEle2UniqueId, ref bIsHardClash))
                {
                    // A pair that no longer clashes is marked solved, and its previous type is
                    // left unchanged.
                    clash.status = ClashStatus.solved;
                }
                else
                {
                    // A pair that still clashes is reopened, and its type is updated from the
                    // fresh test.
                    clash.status = ClashStatus.open;
                    clash.type = bIsHardClash ? (ClashType.hard) : (ClashType.soft);
                }
            }
        }

        /// <summary>
        ///     获取是否已初始化
        /// </summary>
        /// <param name="_doc"></param>
        /// <returns></returns>
        public static bool IsInitialized(Document _doc)
        {
            return GetClashManager().IsInitialized(_doc);
        }


        /// <summary>
        ///     初始化
        /// </summary>
        /// <param name="_doc"></param>
        public static bool Initialize(UIDocument _uidoc)
        {
            // Clears earlier drawings, resets the draw style and rebuilds the database without
            // applying stored settings; the result is always true.
            Document _doc = _uidoc.Document;
            ConfigureData configData = GetClashManager().GetClashSettingData().GetConfigureData(_doc.GetHashCode());

            //清理之前的结果
            GetClashManager().ClearAllClashDraw(_doc);
            ClashDrawInterface.InitClashResultDrawStyleInTransaction(_doc, configData);

            //初始化数据库 and TreeFilterCollector
            GetClashManager().UpdateDatabaseWithoutSetting(_doc, true);
            return true;
        }

        /// <summary>
        ///     清除结果
        /// </summary>
        /// <param name="_doc"></param>
        public static void ClearResults(Document _doc)
        {
            GetClashManager().ClearAllClashDraw(_doc);
        }

        /// <summary>
        ///     显示结果
        /// </summary>
        /// <param name="_doc"></param>
        /// <param name="linkToObjectIds"></param>
        public static void ShowResults(Document _doc, Dictionary<string, HashSet<string>> linkToObjectIds)
        {
            GetClashManager().ShowClashResults(_doc, linkToObjectIds);
        }

        ///<summary>
        ///  根据类型获取模型视图类型
        ///</summary>
        public static List<ViewDiscipline> GetDisciplineListByCategory(BuiltInCategory RevitCate)
        {
            // Maps each clash discipline to a view discipline, one output entry per input entry,
            // so duplicates can appear; a null input yields an empty list.
            List<ViewDiscipline> Dislist = new List<ViewDiscipline>();
            List<ClashDiscipline> disList = RevitCategory.GetDisciplineListByCategory(RevitCate);
            if (disList != null)
                for (int i = 0; i < disList.Count; i++)
                {
                    // Ventilation maps to Mechanical and Piping to Plumbing; any discipline not
                    // listed falls through to Coordination.
                    if (disList[i] == ClashDiscipline.Ventilation)
                    { Dislist.Add(ViewDiscipline.Mechanical); }
                    else if (disList[i] == ClashDiscipline.Electrical)
                    { Dislist.Add(ViewDiscipline.Electrical); }
                    else if (disList[i] == ClashDiscipline.Piping)
                    { Dislist.Add(ViewDiscipline.Plumbing); }
                    else if (disList[i] == ClashDiscipline.Architectural)
                    { Dislist.Add(ViewDiscipline.Architectural); }
                    else if (disList[i] == ClashDiscipline.Structural)
                    { Dislist.Add(ViewDiscipline.Structural); }
                    else
                    {
                        Dislist.Add(ViewDiscipline.Coordination);//共通类设置
                    }
                }
            return Dislist;
        }
        
        /// <summary>
        ///     获取碰撞点坐标
        /// </summary>
        /// <param name="_doc"></param>
        /// <param name="uniqueId1"></param>
        /// <param name="uniqueId2"></param>
        public static XYZ ClashCenterPoint(Document _doc, string linkUniqueId1, string objectUniqueId1, string linkUniqueId2, string objectUniqueId2)
        {
            // Forwards the two (link, element) pairs to the manager unchanged.
            return GetClashManager().GetClashCenterPoint(_doc, linkUniqueId1, objectUniqueId1, linkUniqueId2, objectUniqueId2);
        }

        /// <summary>
        ///     显示OBB
        /// </summary>
        /// <param name="_doc"></param>
        /// <param name="linkId"></param>
        /// <param name="linkInstanceId"></param>
        public static void ShowOBB(Document document, string linkId, string eleId)
        {
            GetClashManager().ShowOBB(document, linkId, eleId);
        }

        /// <summary>
        ///     显示AABB
        /// </summary>
        /// <param name="document"></param>
        /// <param name="linkId"></param>
        /// <param name="eleId"></param>
        public static void ShowAABB(Document document, string linkId,string eleId)
        {
            GetClashManager().ShowAABB(document, linkId, eleId);
        }

        /// <summary>
        ///     显示模型
        /// </summary>
        /// <param name="document"></param>
        /// <param name="element"></param>
        public static void ShowSolids(Document document, Element ele)
        {
            // A null element draws nothing.
            if (ele != null)
            {
                List<Solid> listSolid = new List<Solid>();
                List<Mesh> listMesh = new List<Mesh>();
                // Fills both lists from the element's geometry, but only the solids are drawn
                // below.
                RevitCommon.GetElementGeometrysByRevit(ele, listSolid, listMesh);
                if (listSolid != null)
                {
                    foreach (Solid spereSolid in listSolid)
                    {
                        // Each solid is drawn in the active view using the current clash settings.
                        ClashSettingData clashSettingData = GetClashManager().GetClashSettingData();
                        ClashDrawInterface.DrawElementSolid(document, document.ActiveView, spereSolid, true, clashSettingData);
                    }
                }
            }
        }


        /// <summary>
        ///     冲突测试
        /// </summary>
        /// <param name="_doc"></param>
        /// <returns></returns>
        public static bool ClashTest(Document _doc)
        {
            // Resets the draw style before testing so that results use the document's current
            // colors; the result is always true.
            ConfigureData configData = GetClashManager().GetClashSettingData().GetConfigureData(_doc.GetHashCode());
            ClashDrawInterface.InitClashResultDrawStyleInTransaction(_doc, configData);
            GetClashManager().TestClashElements(_doc);
            return true;
        }


        /// <summary>
        /// 冲突设置
        /// </summary>
        /// <param name="_doc"></param>
        /// <param name="newTreeFilterCollector"></param>
        /// <param name="newConfigData"></param>
        /// <param name="newIsIgnore"></param>
        /// <param name="NewIsClear"></param>
        /// <param name="newBRealTime"></param>
        /// <returns></returns>
        private static void ClashSettingInner(UIDocument _uidoc, TreeFilterCollector newTreeFilterCollector, ConfigureData newConfigData, bool newBRealTime, List<Int64> viewRangeids, bool newBIncludeClosedWorkset)
        {
            // The new settings are stored per document first, so every later step in this method
            // reads the updated values.
            Document _doc = _uidoc.Document;
            //修改树形结构类型和数值
            GetClashManager().GetClashSettingData().SetTreeFilterCollector(newTreeFilterCollector, _doc.GetHashCode());
            GetClashManager().GetClashSettingData().SetRealTimeON(_doc.GetHashCode(), newBRealTime);
            GetClashManager().GetClashSettingData().SetInculdeClosedWorkset(_doc.GetHashCode(), newBIncludeClosedWorkset);
            GetClashManager().GetClashSettingData().SetViewRange(_doc.GetHashCode(), viewRangeids);
            // The stored configuration is read before it is overwritten, so the colors below
            // compare old and new values.
            ConfigureData orginallConfigData = GetClashManager().GetClashSettingData().GetConfigureData(_doc.GetHashCode());
            if (newConfigData != null)
            {
                GetClashManager().GetClashSettingData().SetConfigureData(_doc.GetHashCode(), newConfigData);
                //如果更改了显示效果则重新设置类型
                if (newConfigData.m_hardClashColorR != orginallConfigData.m_hardClashColorR || newConfigData.m_hardClashColorG != orginallConfigData.m_hardClashColorG
                    || newConfigData.m_hardClashColorB != orginallConfigData.m_hardClashColorB || newConfigData.m_softClashColorR != orginallConfigData.m_softClashColorR
                    || newConfigData.m_softClashColorG != orginallConfigData.m_softClashColorG || newConfigData.m_softClashColorB != orginallConfigData.m_softClashColorB)
                {
                    // Display styles are rebuilt only if any of the six hard or soft RGB
                    // components changed; for example, changing the hard-clash red component from
                    // 255 to 200 triggers the reset.
                    ClashDrawInterface.ResetClashResultDisplayStyleInTransaction(_doc, newConfigData);
                }
                // Runs whenever a new configuration is supplied, whether or not the opening option
                // changed.
                GetClashManager().ResetClashPairOfBuildersworkOpenings(_doc);
                if (!newConfigData.m_bIsIgnoreClashCoveredByBuildersworkOpenings)//切换为忽略时，数据库去掉墙/板与开洞的碰撞数据
                {
                    GetClashManager().RemoveClashDBForBuildersworkOpenings(_doc);
                }
            }
            // All drawings are cleared in either mode; in non-real-time mode nothing is redrawn
            // here.
            GetClashManager().ClearAllClashDraw(_doc);

            if (newBRealTime)
            {
                // The progress display is attached only for the real-time full-model run and
                // detached afterwards.
                InitializeProgressShow progShow = new InitializeProgressShow(MCClashRes.Progress_DetectionFormat, MCClashRes.Progress__RealTime);

                GetClashManager().SetProgressOperation(progShow);
                try
                {
                    //实时线程开启时，碰撞检测做的是全模型的碰撞
                    GetClashManager().SetRealTimeViews(_uidoc);
                    // The null object set means the database is built for the whole model rather
                    // than a selection.
                    GetClashManager().UpdateDatabase(_doc, null, false, false, true, false);
                    GetClashManager().DrawAllClashDraw(_doc);
                }
                catch (ProgressCancelException pce)
                {
                    // On cancel, drawings and the database are dropped and the progress display is
                    // detached, then the exception is rethrown for the command to end as a close.
                    GetClashManager().ClearAllClashDraw(_doc);
                    GetClashManager().RemoveDatabase(_doc);
                    GetClashManager().SetProgressOperation(null);
                    throw pce;
                }
                catch (Exception q)
                {

                }
                // Detaches the progress display after success or after any other exception.
                GetClashManager().SetProgressOperation(null);

            }
        }

        /// <summary>
        /// 碰撞结果BCF输出
        /// </summary>
        /// <param name="_doc"></param>
        /// <param name="newTreeFilterCollector"></param>
        /// <param name="newConfigData"></param>
        /// <param name="bIsFirst"></param>
        /// <returns></returns>
        private static ClashCommandData ClashBCFInner(UIDocument _uidoc, bool updateDatabase)
        {
            ProgressCancelException prog = null;
            Document doc = _uidoc.Document;
            ClashCommandData returnData = new ClashCommandData();
            // Revit's main window handle is used as the owner of the report-range dialog.
            IntPtr omainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            //  开启冲突BCF报告弹窗界面
            ClashRangeDirector newClashBFCTool = new ClashRangeDirector(_uidoc, GetClashManager().GetClashSettingData());
            // 获取文档名称
            Dictionary<String, String> projectNames = ClearanceInteractionManager.GetProjectNames(_uidoc);
            Dictionary<String, String> guidToName = ClearanceInteractionManager.GetProjectGUIDToNames(_uidoc);

            //获取视图中的标高名称
            List<String> levels = ClearanceInteractionManager.GetLevelNames(_uidoc);

            // 是否存在预选对象
            bool hasPreselectedObject = ClearanceInteractionManager.HasPreselectedObject(_uidoc);
            // 打开BCF界面
            bool result = newClashBFCTool.showDialog(projectNames,
                                                                        guidToName,
                                                                        levels,
                                                                        hasPreselectedObject,
                                                                        omainWindowHandle);
            // Close is the result whenever the dialog returns false.
            returnData.eventid = eventCmd.close;
            if (result)// 开启冲突BCF报告
            {
                // 执行计算后输出
                returnData.eventid = eventCmd.bcfreport;

                // 是否重新计算BCF
                if (ClashRangeDirector.m_ReCalculateBeforeClearChecked)
                {
                    returnData.reportOpeningMethod = ReportOpeningMethod.save;
                }
                else
                {
                    returnData.reportOpeningMethod = ReportOpeningMethod.clear;
                }

                // The dialog's selection, grouped by link id, limits both the database update and
                // the clash query.
                Dictionary<String, HashSet<String>> objectDictionary = newClashBFCTool.m_dicLinkIdToElementIds;
                ClashProgressShow progShow = new ClashProgressShow(MCClashRes.Progress_DetectionFormat, MCClashRes.Progress_DetectionCaption);
                GetClashManager().SetProgressOperation(progShow);
                try
                {
                    GetClashManager().SetRealTimeViews(_uidoc);
                    // Only the selected objects are updated in the database, unlike the full-model
                    // build in ClashSettingInner.
                    GetClashManager().UpdateDatabase(doc, objectDictionary, false, false, false, true);
                }
                catch (ProgressCancelException pce)
                {
                    prog = pce;
                    GetClashManager().SetProgressOperation(null);
                    returnData.eventid = eventCmd.close;
                    // Cancellation detaches the progress display and propagates the exception to
                    // the command's ProgressCancelException handler.
                    throw prog;
                }
                catch (Exception e)
                {

                }
                // Keeps processing Windows Forms messages for about 1.5 seconds after the update
                // before the progress display is detached.
                int tick = Environment.TickCount;
                if (Environment.TickCount - tick < 1500)
                {
                    do
                    {
                        System.Windows.Forms.Application.DoEvents();
                    } while (Environment.TickCount - tick < 1500);
                }
                GetClashManager().SetProgressOperation(null);
                // Without a selection the report carries no clashes.
                if (objectDictionary != null)
                {
                    //从数据库获取碰撞数据
                    List<SingleClash> listClash = GetClashManager().GetClashDataBySelectedObjects(doc, objectDictionary);
                    // Each stored clash becomes an open ClashData of hard or soft type with its
                    // image, viewpoint and two (object id, link id) pairs, the layout that
                    // UpdateClashes reads.
                    foreach (SingleClash curClash in listClash)
                    {
                        ClashData clashData = new ClashData();
                        clashData.status = ClashStatus.open;
                        clashData.type = curClash.m_bHardClash ? (ClashType.hard) : (ClashType.soft);
                        clashData.image = curClash.m_image;
                        KeyValuePair<String, String> ele1 = new KeyValuePair<String, String>(curClash.m_objectId1, curClash.m_linkId1);
                        clashData.clashElementIds.Add(ele1);

                        KeyValuePair<String, String> ele2 = new KeyValuePair<String, String>(curClash.m_objectId2, curClash.m_linkId2);
                        clashData.clashElementIds.Add(ele2);

                        //碰撞点坐标
                        clashData.position = curClash.m_viewPoint;
                        returnData.clashes.Add(clashData);
                    }
                }
            }
            else
            {
                returnData.eventid = eventCmd.close;
            }
            return returnData;
        }

        /// <summary>
        /// Removes the bottom (oldest) item. ToArray lists items top first, so pushing from the
        /// second-to-last index back to 0 rebuilds the stack without its last element. Example:
        /// pushes A,B,C give [C,B,A], and pushing B then C leaves C on top with A gone; an empty
        /// stack stays empty.
        /// </summary>
        private static void DropOldest<T>(Stack<T> stack)
        {
            T[] items = stack.ToArray();
            stack.Clear();
            for (int i = items.Length - 2; i >= 0; i--)
            {
                stack.Push(items[i]);
            }
        }

        /// <summary>
        /// The four stacks are parallel: the same depth in each belongs to one committed
        /// transaction, with the newest on top and at most 15 entries.
        /// </summary>
        public static Stack<string> m_transactionNames = new Stack<string>();
        public static Stack<ICollection<ElementId>> m_lastAddedIds = new Stack<ICollection<ElementId>>();
        public static Stack<ICollection<ElementId>> m_lastModofiedIds = new Stack<ICollection<ElementId>>();
        public static Stack<ICollection<ElementId>> m_lastDeletedIds = new Stack<ICollection<ElementId>>();
        /// <summary>
        /// When non-null, these ids are recorded for the next commit or used directly by an undo
        /// instead of the history; both paths reset them to null.
        /// </summary>
        public static ICollection<ElementId> m_updaterAddIds = null;
        public static ICollection<ElementId> m_updaterModofiedIds = null;
        public static ICollection<ElementId> m_updaterDeletedIds = null;

        /// <summary>
        /// Global flags rather than per-document ones; they record whether the closing handler and
        /// the real-time handlers are currently attached.
        /// </summary>
        public static bool BHasSubscribedRevitEvent = false;
        public static bool BHasSubscribedRevitForClash = false;

        /// <summary>
        /// Created on first real-time subscription and kept for the session.
        /// </summary>
        private static ClashUpdater m_clashUpdater = null;

        /// <summary>
        /// Links and elements awaiting redraw after undo, redo or rollback; OnIdling_API consumes
        /// it and sets it back to null.
        /// </summary>
        private static UndoDrawingData m_undoDrawingData = null;

        // 模态窗口状态,true表示已打开,false表示未打开
        private static bool m_IsOpened = false;
    }
}
