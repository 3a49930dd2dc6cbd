/*
 * Runs the dataset management dialog for the active Revit document inside one transaction group.
 * It refreshes the document's dataset, offers to back up conflicting storage elements, and then
 * shows a window whose view model sends operation messages back to this object. Each message is
 * dispatched either by operation type (disconnect, import) or by a chosen dataset reference
 * (select, create, export), and each dispatch starts and commits the shared transaction field
 * around its utility call. The handlers record in newSelected and disconnected what changed, and
 * after the dialog closes UpdateProject uses those flags to refresh dependent parameters and the
 * schematic window. While the window is open, the view model can also ask this object, through the
 * messenger, for the documents it may take a dataset from.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Project = Welvidor.BelviLix.Common.Project;

namespace Welvidor.BelviLix.Features.Common {
    public class ManageDataset : GuiFeatureImplementationBase, IProvider<IEnumerable<Welvidor.WPFAPI.ViewModels.SimpleItemVM>, DatasetVmRequest>, IMessageTarget {
        /// <summary>
        /// Builds the dataset reference for the host document; the lambda returns the field itself,
        /// so the view model sees whatever datasetRef holds at the moment it calls.
        /// </summary>
        public ManageDataset(Autodesk.Revit.UI.UIApplication uiApp) :base(uiApp) {
            datasetRef = new Project.DatasetDocumentReference(Document);
            datasetRefFunc = () => { return datasetRef; };
        }

        /// <summary>
        /// The value comes from a static GUID created once when the type is initialized, so every
        /// instance reports the same identifier.
        /// </summary>
        public override string MainVMIdentifier {
            get { return vmidentifier; }
        }

        /// <summary>
        /// Passes a fresh transaction that has not been started; the operation handlers start and
        /// commit it for each operation.
        /// </summary>
        public override bool Do() {
            return Do(new Transaction(Document));
        }

        /// <summary>
        /// The transaction must not be started yet, because each handler calls Start on it. It is
        /// kept in a field so the message handlers that run during ShowDialog can reach it.
        /// </summary>
        public bool Do(Transaction tr) {
            transaction = tr;

            System.Reflection.MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            using(MTraceFunc traceFunc = new MTraceFunc(method as System.Reflection.MethodInfo)) {
                // The group collects the per-operation transactions and the project updates, so
                // the session ends as one undo step; Assimilate in the finally block merges them
                // even when an exception escapes.
                TransactionGroup group = new TransactionGroup(Document);
                group.Start(CRevString.localStr(22706, "Manage dataset"));
                bool result = false;
                // The refresh happens before the duplicate check and the dialog, so both work on
                // the current dataset state.
                CRevDatasetUtils.refreshDataset(CRevDocument.get(Document));
                try {
                    if(!CheckESDuplicate())
                        return false;

                    // The flags are reset on every run; the handlers set them and UpdateProject
                    // reads them in the finally block.
                    newSelected = false;
                    disconnected = false;

                    result = ShowDialog();
                    return result;
                }
                finally {
                    // Commits the transaction only if it is still started, so no open transaction
                    // remains when the group is assimilated below.
                    if(transaction != null && transaction.HasStarted())
                        transaction.Commit();

                    // Project updates run only when the dialog returned a result, and they run
                    // before Assimilate so their changes join the same group.
                    if(result) {
                        UpdateProject();
                    }
                    group.Assimilate();
                }
            }
        }

        /// <summary>
        /// Answers the request registered in ShowDialog. Only DocumentList is handled; any other
        /// request value throws.
        /// </summary>
        public virtual IEnumerable<Welvidor.WPFAPI.ViewModels.SimpleItemVM> Provide(DatasetVmRequest request) {
            if(request == DatasetVmRequest.DocumentList) {
                return DocumentItemsForEsDataset();
            }
            throw new ArgumentOutOfRangeException("request", request, null);
        }

        /// <summary>
        /// Lists the host document first, then each loaded link whose own document has a connected
        /// dataset. The host item is selected when the host reference is connected, and a link item
        /// is selected when the host's reference equals that link's reference. Example: with an
        /// unconnected host and two loaded links that both have datasets, one of them matching the
        /// host reference, the list has three items and only the matching link is selected.
        /// </summary>
        private IEnumerable<Welvidor.WPFAPI.ViewModels.SimpleItemVM> DocumentItemsForEsDataset() {
            List<Welvidor.WPFAPI.ViewModels.SimpleItemVM> tabItems = new List<Welvidor.WPFAPI.ViewModels.SimpleItemVM>();
            Welvidor.WPFAPI.ViewModels.SimpleItemVM docItem = new Welvidor.WPFAPI.ViewModels.SimpleItemVM(Document.FileName(), CRevString.localStr(22726, "current project")) { Model = Project.DatasetReference.GetDatasetReference(Document, false) };
            if(this.datasetRef.IsConnected) {
                docItem.IsSelected = true;
            }
            tabItems.Add(docItem);

            List<RevitLinkInstance> rinsts = Welvidor.RevitAPI.Element.ElementIterGeneric.Instances<RevitLinkInstance>(Document, BuiltInCategory.OST_RvtLinks);
            // Links whose document is not loaded (GetLinkDocument returns null) are skipped; links
            // pass true as the second argument of GetDatasetReference, while the host item above
            // passes false.
            IEnumerable<Welvidor.WPFAPI.ViewModels.SimpleItemVM> items = from l in rinsts select l.GetLinkDocument() into ldoc where ldoc != null let dsref = new Project.DatasetDocumentReference(ldoc) where dsref.IsConnected select ldoc into ldoc let linkRef = Project.DatasetReference.GetDatasetReference(ldoc, true) let selected = this.datasetRef.Reference.Equals(linkRef) select new Welvidor.WPFAPI.ViewModels.SimpleItemVM(ldoc.FileName(), CRevString.localStr(22728, "link")) { IsSelected = selected, Model = linkRef };
            tabItems.AddRange(items);

            return tabItems;
        }

        /// <summary>
        /// When the host storage reports ambiguous groups, asks whether to back them up and, on
        /// yes, exports each storage element to its own file in the temp folder before the dialog
        /// continues.
        /// </summary>
        private bool CheckESDuplicate() {
            if(this.datasetRef.DocumentStorage != null && this.datasetRef.DocumentStorage.AmbiguousGroups) {
                string msg = String.Format("{0}{1}{1}{2}{1}{1}{3}",
                    CRevString.localStr(22710, "Internal data element conflict."),
                    Environment.NewLine,
                    CRevString.localStr(22712, "The project document contains conflicting data elements. To fix this, please re-create the internal dataset."),
                    CRevString.localStr(22714, "Do you want to backup the content of the data elements (recommended)?")
                );

                // Answering no skips the backup and still lets the dialog open.
                if(!CRevUIUtils.yesNoMsg(CommonTxtId.Undefined, msg)) {
                    return true;
                }

                string path = Path.GetTempPath() ?? "";
                // The base name joins a day-month-year stamp and an hour-minute-second stamp; each
                // storage element then gets _1, _2 and so on plus the .mrv extension.
                string file = "Dataset_backup_" + DateTime.Now.ToString("ddMMyyyy") + "_" + DateTime.Now.ToString("HHmmss");
                // Numbering starts at 1 and follows the enumeration order of the storage elements.
                short id = 1;

                foreach(Welvidor.RevitAPI.Element.ElementReference eref in this.datasetRef.DocumentStorage.DatasetStorageElements) {
                    Welvidor.BelviLix.Common.Project.DatasetStorageElement storage = new Welvidor.BelviLix.Common.Project.DatasetStorageElement(Document.GetElement(eref.ElementId));
                    CRevDatasetUtils.exportInternalDataset(MCREVInteropModule.activeAddIn.WindowHandle, storage, String.Format("{0}{1}_{2}.mrv", path, file, id));
                    ++id;
                }

                // The message shows the folder and base name, with _x in place of the running
                // number.
                msg = String.Format("{0}{1}{2}{3}_x.mrv", CRevString.localStr(22716, "Data elements exported to:"), Environment.NewLine, path, file);
                CRevUIUtils.errMsg(CommonTxtId.Undefined, msg);
            }
            return true;
        }

        /// <summary>
        /// Registers this object for operation messages and document-list requests only while the
        /// window is shown. The finally block unregisters both even if ShowWindow throws. The
        /// method returns true once ShowWindow returns.
        /// </summary>
        private bool ShowDialog() {
            vm = new DatasetManagementVM(datasetRefFunc);
            manageWindow = new DatasetManagementWindow();

            Messenger.Default.Register<GenericMessage<DatasetManageOperation>>(this, (msg) => this.HandleDatasetOperation(msg.Content));
            Messenger.Default.Register<IEnumerable<Welvidor.WPFAPI.ViewModels.SimpleItemVM>, DatasetVmRequest>(this, true);

            try {
                WindowManager.Instance.ShowWindow(manageWindow, CreateDefaultWindowConfiguration(vm));

                return true;
            }
            finally {
                Messenger.Default.UnRegister(this);
                Messenger.Default.UnRegister<IEnumerable<Welvidor.WPFAPI.ViewModels.SimpleItemVM>, DatasetVmRequest>(this);
            }
        }

        /// <summary>
        /// A non-null Reference routes to select, create or export; otherwise the operation type
        /// decides. The outcome is written back onto the message object for the sender.
        /// </summary>
        private void HandleDatasetOperation(DatasetManageOperation oper) {
            DatasetOperationResult result = DatasetOperationResult.Unknown;

            if(oper.Reference != null)
                HandleDatasetOperation(oper.Reference, out result);
            else
                HandleDatasetOperation(oper.Type, out result);

            oper.Result = result;
        }

        /// <summary>
        /// The result starts as Fail and becomes Success only when the utility reports success. An
        /// unknown type throws, but the finally block still commits the transaction that was
        /// started.
        /// </summary>
        private void HandleDatasetOperation(DatasetOperationType oper, out DatasetOperationResult result) {
            result = DatasetOperationResult.Fail;

            var windowHandle = new WindowInteropHelper(manageWindow);

            try {
                if(transaction != null)
                      transaction.Start("Dataset operation");
                if(oper == DatasetOperationType.Disconnect) {
                    if(CRevDatasetUtils.disconnectDataset(windowHandle.Handle, Document)) {
                        result = DatasetOperationResult.Success;
                        // Clearing newSelected means UpdateProject runs only the disconnect
                        // follow-up.
                        disconnected = true;
                        newSelected = false;
                    }
                }
                else if(oper == DatasetOperationType.Import) {
                    // Import needs the create page as the current content; on any other page the
                    // result stays Fail.
                    CRevDatasetCreateVM content = vm.Content as CRevDatasetCreateVM;
                    if(content != null) {
                        // An empty text field is passed as an empty path rather than null.
                        if(CRevDatasetUtils.importExternalDataset(Document, content.ImportPath.TextField ?? string.Empty)) {
                            result = DatasetOperationResult.Success;
                        }
                    }
                }
                else
                    throw new InvalidOperationException("Illegal dataset operation.");
            }
            finally {
                if(transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Unlike the type-based handler, a failure here leaves Cancel as the result. The page type
        /// of the dialog, not the message, picks the action taken with the given reference.
        /// </summary>
        private void HandleDatasetOperation(Project.DatasetReference dsref, out DatasetOperationResult result) {
            result = DatasetOperationResult.Cancel;
            var windowHandle = new WindowInteropHelper(manageWindow);

            try {
                if(transaction != null)
                    transaction.Start("Set dataset");
                if(vm.Content.Type == DatasetOperationType.Select) {
                    if(CRevDatasetUtils.setDatasetForProject(windowHandle.Handle, Document, dsref)) {
                        result = DatasetOperationResult.Success;
                        newSelected = true;
                        disconnected = false;
                    }
                }
                else if(vm.Content.Type == DatasetOperationType.Create) {
                    if(CRevDatasetUtils.createNewDataset(windowHandle.Handle, Document, dsref)) {
                        result = DatasetOperationResult.Success;
                        newSelected = true;
                        disconnected = false;
                    }
                }
                else if(vm.Content.Type == DatasetOperationType.Export) {
                    // Export sets neither newSelected nor disconnected, so no project update
                    // follows it.
                    if(CRevDatasetUtils.exportInternalDataset(windowHandle.Handle, Document, dsref.Identifier)) {
                        result = DatasetOperationResult.Success;
                        vm.ShowLocalizedMessage(CRevString.localStr(22698, "Dataset exported successfully."));
                    }
                }
                else
                    throw new InvalidOperationException("Illegal dataset operation.");
            }
            finally {
                if(transaction != null)
                    transaction.Commit();
            }
        }

        /// <summary>
        /// Refreshes once, then runs the change and disconnect follow-ups according to the flags.
        /// Select and create clear disconnected, and disconnect clears newSelected, so the last of
        /// these operations decides which follow-up runs.
        /// </summary>
        private void UpdateProject() {
            if(newSelected || disconnected) {
                CRevDocument doc = CRevDocument.get(Document);
                CRevDatasetUtils.refreshDataset(doc);
                if(newSelected) {
                    UpdateProjectOnDatasetChange();
                }
                if(disconnected) {
                    UpdateProjectOnDatasetDisconnect();
                }
            }
        }

        private void UpdateProjectOnDatasetChange() {
            CRevDocument doc = CRevDocument.get(Document);
            // The null-conditional calls skip the image reset when there is no document wrapper or
            // no image manager.
            doc?.datasetImageManager?.reset();
            CRevDatasetUtils.updateDWParametersOnDatasetChange(MCREVInteropModule.activeAddIn.WindowHandle, Document);
            CRevDatasetUtils.updateSewerParametersOnDatasetChange(MCREVInteropModule.activeAddIn.WindowHandle, Document);
            SchematicInstallation.UpdateWindow(UiApplication);
        }

        private void UpdateProjectOnDatasetDisconnect() {
            SchematicInstallation.UpdateWindow(UiApplication);
        }

        private static string vmidentifier = Guid.NewGuid().ToString();

        private DatasetManagementVM vm = null;
        private Transaction transaction = null;

        /// <summary>
        /// Set in the constructor and not reassigned here; the view model reaches it through
        /// datasetRefFunc.
        /// </summary>
        private Project.DatasetDocumentReference datasetRef = null;
        private Func<Project.DatasetDocumentReference> datasetRefFunc;

        private DatasetManagementWindow manageWindow = null;

        private bool newSelected;
        private bool disconnected = false;
    }
}
