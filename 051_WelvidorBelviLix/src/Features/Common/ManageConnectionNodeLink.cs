/*
 * Opens a modeless window for reviewing and repairing links between mechanical equipment instances
 * across all open project documents. Only instances with end connectors in the chosen domain are
 * included. `Do` allows one window at a time through a static field. It collects the link pairs
 * with `GetNodeLinkData` and waits until the window closes. If the user confirms, it applies
 * deletions, fixes and edits in `UpdateElements`. While the window is open, the view model can
 * raise `DocumentIdUpdated`. `UpdateDocumentId` handles it by giving the current document a new
 * project id and rewriting the linked documents' data and element links, all in one multi-document
 * transaction group. The handler then closes the window itself.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Utility;
using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;

namespace Welvidor.BelviLix.Features.Common
{
    public class ManageConnectionNodeLink : GuiFeatureImplementationBase
    {

        /// <summary>
        /// `usedDomain` filters which equipment is listed: only instances whose end connectors
        /// include this domain appear.
        /// </summary>
        public ManageConnectionNodeLink(UIApplication uiApp, Domain usedDomain) : base(uiApp)
        {
            UIApp = uiApp;
            domain = usedDomain;
        }

        public UIApplication UIApp { get; set; }

        public override string MainVMIdentifier => vmId;

        /// <summary>
        /// Static, so it is shared by all instances. While it is non-null, any further `Do` call
        /// returns false. The `finally` in `Do` clears it.
        /// </summary>
        static ManageConnectionNodeLinkWindow staticManageConnectionNodeWnd = null;
        /// <summary>
        /// Per-instance window. `OnDocumentClosing` uses it as the owner of its error message, and
        /// `UpdateDocumentId` uses it to close the dialog.
        /// </summary>
        ManageConnectionNodeLinkWindow connectionNodeWnd = null;
        Domain domain;
        public override bool Do()
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                if (staticManageConnectionNodeWnd != null)
                {
                    MTrace.WriteLine(MTrace.Note, "Manage connection node window already opened.");
                    return false;
                }                    

                // Fetch connection node data.
                GetNodeLinkData(out var pairList, out var projectItems);
                try
                {
                    var vm = new ManageConnectionNodeLinkVM(UIApp, pairList, projectItems, this.domain);

                    vm.DocumentIdUpdated += UpdateDocumentId;

                    connectionNodeWnd = new ManageConnectionNodeLinkWindow();
                    // Cell clicks are ignored while the view model is in edit mode. Cell index 0
                    // edits the first link item, and any other index edits the second.
                    connectionNodeWnd.EditCellAction = (int cellIndex, object obj) =>
                    {
                        if (vm.IsEdited)
                            return;
                        LinkedElementPairItemVM pairVM = (LinkedElementPairItemVM)obj;
                        if (cellIndex == 0) // First Cell in the clicked row
                        {
                            vm.EditLink(pairVM.FirstLinkItem);
                        }
                        else // Second Cell in the clicked row
                        {
                            vm.EditLink(pairVM.SecondLinkItem);
                        }
                    };

                    // Document closing is blocked only while the window is up. The handler is
                    // removed in `finally` even when an exception is thrown.
                    this.UIApp.Application.DocumentClosing += OnDocumentClosing;

                    staticManageConnectionNodeWnd = connectionNodeWnd;

                    WindowManager.Instance.ShowModelessWindow(connectionNodeWnd, CreateDefaultWindowConfiguration(vm));
                    // Waits for the modeless window before reading its result, so the code below
                    // sees the final state of the view model.
                    CRevUtil.waitForWindow(connectionNodeWnd);
                    
                    var okPressed = connectionNodeWnd.ModelessDialogResult;
                    // On cancel, nothing is changed and `Do` reports false.
                    if (okPressed == false)
                        return false;

                    // When the view model reports a project id conflict, `Do` returns true without
                    // running `UpdateElements`.
                    if (vm.IsProjectIdConflict)
                        return true;

                    return UpdateElements(vm);
                }
                finally
                {
                    this.UIApp.Application.DocumentClosing -= OnDocumentClosing;
                    staticManageConnectionNodeWnd = null;
                }
            }
        }

        /// <summary>
        /// Cancels the closing of project documents while the dialog is open and shows a localized
        /// error message. Family documents, closings that cannot be cancelled, and events with a
        /// null document are let through. For a null document, `null == false` evaluates to false.
        /// </summary>
        private void OnDocumentClosing(object sender, DocumentClosingEventArgs args)
        {
            if (args.Cancellable)
            {
                if (args.Document?.IsFamilyDocument == false)
                {
                    IntPtr hwnd = new WindowInteropHelper(this.connectionNodeWnd).Handle;
                    CRevUIUtils.errMsg(hwnd, 72144, CRevString.localStr(72144, "Document is not allowed to close when manage connection node dialog has been opened."));
                    args.Cancel();
                }
            }
        }

        /// <summary>
        /// Handles `DocumentIdUpdated`. It gives `doc` a fresh GUID project id and clears its
        /// target projects. Then, for each pair, it replaces the old id with the new one in the
        /// target document's link data and recreates the element link. Each step records errors in
        /// `res` and processing continues. At the end, the whole group is assimilated or rolled
        /// back as a unit.
        /// </summary>
        void UpdateDocumentId(Document doc, Dictionary<Element, Element> linkedElements)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                var res = new CRevOperationResult();

                // The group has to span `doc` and every document that holds either end of a pair.
                // Documents added here are de-duplicated by the helper.
                DocumentSet documents = new DocumentSet();
                documents.Insert(doc);
                foreach(var pair in linkedElements)
                {
                    ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(pair.Key, ref documents);
                    ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(pair.Value, ref documents);
                }

                using (Welvidor.RevitAPI.Document.MultiTransactionGroup multiTransactionGroup = new RevitAPI.Document.MultiTransactionGroup(documents, CRevString.localStr(72146, "Connection node link conflicts corrected.")))
                {
                    multiTransactionGroup.Start();
                    // `commonProjectId` holds the id before it is replaced. Target documents are
                    // looked up by this old value.
                    string commonProjectId=string.Empty;
                    string newProjectId=string.Empty;
                    using (Transaction trans = new Transaction(doc, "Correct connection node link conflicts"))
                    {
                        trans.Start();
                        var mgr = new Welvidor.BelviLix.Common.Project.DocumentLinkManager(doc, ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName);
                        commonProjectId = mgr.ProjectId();
                        newProjectId = Guid.NewGuid().ToString();
                        
                        // A failed commit or a false result from the manager records an error but
                        // does not stop the loop below. The later check of `res.isOverallSuccess`
                        // decides whether everything is undone.
                        var success = mgr.ClearTargetProjectsAndUpdateProjectId(newProjectId);
                        if (trans.Commit() != TransactionStatus.Committed || success == false)
                        {
                            res.addResultMessage(CRevString.localStr(72148, "Connection node link conflicts updating failed."), 1, CRevResultMessage.ResultType.error);

                        }

                    }

                    foreach (var pair in linkedElements)
                    {
                        var targetDoc = pair.Value.Document;
                        using (Transaction trans = new Transaction(targetDoc, "Update project data"))
                        {
                            trans.Start();
                            // Update target project id of the target element's project to match new alias.
                            var targetMgr = new Welvidor.BelviLix.Common.Project.DocumentLinkManager(targetDoc, ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName);
                            var path = ConnectionNodeLinkUtils.DocumentPath(targetDoc);
                            // Rewrites the old id to the new one in the target document's records,
                            // using `doc`'s path.
                            targetMgr.UpdateTargetProjectId(commonProjectId,newProjectId, path);
                            if (trans.Commit() != TransactionStatus.Committed)
                            {
                                res.addResultMessage(CRevString.localStr(72148, "Connection node link conflicts updating failed."), 1, CRevResultMessage.ResultType.error);

                            }
                        }

                        // Correct element links.
                        Welvidor.BelviLix.Common.Element.ElementLinkCreator creator = new Welvidor.BelviLix.Common.Element.ElementLinkCreator(CRevString.localStr(72150, "Connection node link created"), ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName, ConnectionNodeLinkUtils.ConnectionNodeLinkElementStorageName);
                        var linkSuccess = creator.CreateElementLink(pair.Key, pair.Value);
                        if (linkSuccess == false)
                        {
                            res.addResultMessage(CRevString.localStr(72152, "All connection node links updating failed."), 1, CRevResultMessage.ResultType.error, pair.Value);
                            res.addResultMessage(CRevString.localStr(72152, "All connection node links updating failed."), 1, CRevResultMessage.ResultType.error, pair.Key);
                        }

                        // Ok messages are added for every pair, even one that just got error
                        // messages above, so a failed pair appears in the report with both kinds
                        // of entry.
                        res.addResultMessage(CRevString.localStr(72154, "All connection node links are successfully updated."), 1, CRevResultMessage.ResultType.ok, pair.Key);
                        res.addResultMessage(CRevString.localStr(72154, "All connection node links are successfully updated."), 1, CRevResultMessage.ResultType.ok, pair.Value);
                    }

                    if (res.isOverallSuccess)
                    {
                        var currentPath = ConnectionNodeLinkUtils.DocumentPath(doc);
                        string msg = CRevString.localStr(72156, "Connection node conflicts have been updated to the project:");
                        msg += " " + currentPath;
                        res.addResultMessage(msg, 0, CRevResultMessage.ResultType.ok);

                        // Keeps the changes from all transactions in the group. The `else` branch
                        // discards all of them.
                        multiTransactionGroup.Assimilate();
                    }
                    else
                        multiTransactionGroup.RollBack();
                }

                // Closes the dialog with a true result whether or not the update succeeded. The
                // wait in `Do` therefore ends with OK, and `Do` then takes the
                // `IsProjectIdConflict` branch.
                connectionNodeWnd.CloseWithResult(true);

                CRevResultReportView.show(this.UiApplication, res, true);
            }
        }

        /// <summary>
        /// Applies the dialog's result in one multi-document group, in a fixed order: delete
        /// removed elements, then fix identified pairs, then re-establish edited links. Returns
        /// false only when no document is involved at all.
        /// </summary>
        bool UpdateElements(ManageConnectionNodeLinkVM vm)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                DocumentSet docs = new DocumentSet();

                // Fetch documents.
                foreach (var element in vm.RemovedElements)
                {
                    ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(element, ref docs);
                }
                foreach (var pair in vm.FixedItems)
                {
                    ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(pair.FirstLinkItem.Element, ref docs);
                    ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(pair.SecondLinkItem.Element, ref docs);
                }
                // Edited pairs contribute their `ConnectionElement`s, which can differ from
                // `Element` after editing.
                foreach (var pair in vm.EditedItems)
                {
                    ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(pair.FirstLinkItem.ConnectionElement, ref docs);
                    ConnectionNodeLinkUtils.AddUniqueDocumentToDocumentSet(pair.SecondLinkItem.ConnectionElement, ref docs);
                }
                // With nothing to change, no transaction group is opened.
                if (docs.Size == 0)
                    return false;

                using (Welvidor.RevitAPI.Document.MultiTransactionGroup multiTransactionGroup = new RevitAPI.Document.MultiTransactionGroup(docs, CRevString.localStr(72158, "Manage connection node groups")))
                { 
                    multiTransactionGroup.Start();

                    // First delete element that should not be linked.
                    foreach (var element in vm.RemovedElements)
                    {
                        // Elements that are already deleted or invalid are skipped rather than
                        // passed to `Delete`.
                        if (element != null && element.IsValidObject)
                        {
                            Transaction trans = new Transaction(element.Document);
                            trans.Start(CRevString.localStr(72158, "Manage connection node groups"));
                            CRevElement revel = new CRevElement(element);
                            // Disconnects the element's connectors before deleting it. Each
                            // removed element gets its own transaction inside the group.
                            revel.disconnect();
                            element.Document.Delete(element.Id);
                            trans.Commit();

                        }
                    }

                    // Fix successfully identified connection nodes.
                    foreach (var pair in vm.FixedItems)
                    {
                        vm.FixLink(pair);
                    }

                    // Finally reestablish all the links for removed projects.
                    vm.EditLinks();

                    multiTransactionGroup.Assimilate();
                }
                return true;
            }
        }

        /// <summary>
        /// Scans every open, non-linked, non-family document for mechanical equipment with
        /// connectors in `domain` and a non-empty link id. It builds one pair row per link and
        /// groups the rows by their document's project item. Each row's second item and cell status
        /// are set from the result of `IsLinkValid`.
        /// </summary>
        void GetNodeLinkData(out List<LinkedElementPairItemVM> pairList, out List<LinkedProjectItemVM> projectItems)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                pairList = new List<LinkedElementPairItemVM>();
                projectItems = new List<LinkedProjectItemVM>();

                List<string> hashList = new List<string>();
                foreach (Autodesk.Revit.DB.Document doc in this.UIApp.Application.Documents)
                {
                    if (doc.IsLinked == false && doc.IsFamilyDocument == false)
                    {
                        // The meaning of the argument 13 is not shown here.
                        var instances = CRevElementIter.familyInstances(doc, BuiltInCategory.OST_MechanicalEquipment, 13);
                        string path = Welvidor.BelviLix.Common.Utility.Misc.ConnectionNodeLinkUtils.DocumentPath(doc);

                        var mgr = new Welvidor.BelviLix.Common.Project.DocumentLinkManager(doc, ConnectionNodeLinkUtils.ConnectionNodeLinkProjectDataStorageName);
                        var settings = mgr.DocumentSettings();
                        string projectId = string.Empty;
                        if (settings != null)
                            projectId = settings.OwnProjectId;

                        LinkedProjectItemVM projectItem = new LinkedProjectItemVM(path, projectId);
                        projectItem.Model = doc;

                        foreach (var instance in instances)
                        {
                            CRevElement el = new CRevElement(instance);
                            if (el.endConnectors.hasDomain(this.domain))
                            {
                                // The key combines the document's hash code with `UniqueId`. When
                                // a valid link is found, the partner's key is added too, so a pair
                                // whose two ends are both in open documents is listed only once.
                                string hash = instance.Document.GetHashCode().ToString() + instance.UniqueId;

                                if (hashList.Contains(hash) == false)
                                {
                                    var linkId = ConnectionNodeLinkUtils.GetLinkIdFromElement(instance);
                                    if (linkId.IsEmpty == false)
                                    {
                                        LinkedElementPairItemVM pairVM = new LinkedElementPairItemVM();
                                        pairVM.FirstLinkItem = new LinkedElementItemVM(instance);
                                        hashList.Add(hash);

                                        var linkedElement = ConnectionNodeLinkUtils.GetLinkedElement(instance);

                                        // There are four outcomes. An `Ok` link gets a linked
                                        // partner. A valid link with `ProjectNotOpen` is marked
                                        // not accessible, with a hint to open the project
                                        // separately. Otherwise, if no document for the link's
                                        // project id can be found, the row is marked not
                                        // accessible. If such a document is found, the row is
                                        // marked for repair.
                                        var valid = ConnectionNodeLinkUtils.IsLinkValid(instance, linkedElement, out LinkStatus status);
                                        if (valid && status == LinkStatus.Ok)
                                        {
                                            pairVM.SecondLinkItem = new LinkedElementItemVM(linkedElement);
                                            pairVM.IsLinked = true;
                                            string hash2 = linkedElement.Document.GetHashCode().ToString() + linkedElement.UniqueId;
                                            hashList.Add(hash2);
                                        }
                                        else
                                        {
                                            pairVM.SecondLinkItem = new LinkedElementItemVM();

                                            // Linked project is not missing but element can not be accessed.
                                            if (valid && status == LinkStatus.ProjectNotOpen)
                                            {
                                                var projectPath = ConnectionNodeLinkUtils.GetLinkedElementProjectPath(instance);
                                                if (string.IsNullOrEmpty(projectPath) == false)
                                                {
                                                    var msg = CRevString.localStr(72161, "Element cannot be accessed because it locates Revit Linked Project.");
                                                    msg += "\n" + CRevString.localStr(72162, "Unlink linked project and open following project separately:") + " " + projectPath;
                                                    pairVM.SecondLinkItem.Text4 = msg;
                                                }
                                                pairVM.SetCellStatus(LinkedCellStatus.notAccessible);
                                            }
                                            else
                                            {
                                                // Project file is missing.
                                                var doc2 = ConnectionNodeLinkUtils.GetDocument(UIApp, linkId.ProjectId);
                                                if (doc2 == null)
                                                {
                                                    var projectPath = ConnectionNodeLinkUtils.GetLinkedElementProjectPath(instance);
                                                    if (string.IsNullOrEmpty(projectPath) == false)
                                                    {
                                                        var msg = CRevString.localStr(66114, "Element cannot be accessed.");
                                                        msg += "\n" + CRevString.localStr(66116, "Open project") + " " + projectPath;
                                                        pairVM.SecondLinkItem.Text4 = msg;
                                                    }
                                                    pairVM.SetCellStatus(LinkedCellStatus.notAccessible);
                                                }
                                                else
                                                {
                                                        pairVM.SetCellStatus(LinkedCellStatus.repairLink);
                                                }
                                            }
                                        }
                                        // `ConnectionElement` starts as `Element`, and later edits
                                        // change it. For the empty second item this is null
                                        // whenever that item has no element.
                                        pairVM.FirstLinkItem.ConnectionElement = pairVM.FirstLinkItem.Element;
                                        pairVM.SecondLinkItem.ConnectionElement = pairVM?.SecondLinkItem?.Element;
                                        pairList.Add(pairVM);
                                        projectItem.LinkedPairItems.Add(pairVM);
                                    }
                                }
                            }
                        }
                        // A project item is added for each scanned document, even one that has no
                        // link pairs.
                        projectItems.Add(projectItem);
                    }
                }
            }
        }


        /// <summary>
        /// Static: all instances of this feature share one view-model identifier per process.
        /// </summary>
        static string vmId = Guid.NewGuid().ToString();
    }
}
