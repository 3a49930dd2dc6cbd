/*
 * Loads a batch process configuration, merges it with the reactive process templates, shows the
 * Batch Manager dialog and runs the processes it requests. Do gathers the batchable commands and
 * the configuration, then subscribes to BatchUIOperationMessage so that the dialog's save, add,
 * remove and edit requests act on batchConf. The dialog is shown inside an open transaction that
 * is committed afterwards. If the dialog is accepted and sets PostRunProcess, each runnable
 * process with items is handed to a BatchExecutor, whose callback reports the status and the log
 * folder. FetchConfig sets batchConf and confPathStr, which the message handlers and the dialog
 * title use later, so it must run before either.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Welvidor.BelviLix.Features.Common
{
  public class BatchManager : GuiFeatureImplementationBase
  {
    private readonly IBatchInfo batchServer;
    private BatchProcessConfiguration batchConf;
    private string confPathStr;
    /// <summary>
    /// Created once when the type initializes, so every BatchManager instance reports the same
    /// identifier.
    /// </summary>
    private static string vmidentifier = Guid.NewGuid().ToString();

    public BatchManager(UIApplication uiApp, IBatchInfo bs)
      : base(uiApp)
    {
      this.batchServer = bs;
    }

    public override string MainVMIdentifier => BatchManager.vmidentifier;

    /// <summary>
    /// Returns false when no configuration could be loaded; otherwise returns whether the dialog
    /// was accepted.
    /// </summary>
    public override bool Do()
    {
      List<BatchableItemVM> batchableItems = this.FetchBatchableItems();
      this.batchConf = this.FetchConfig();
      if (this.batchConf == null)
        return false;
      IEnumerable<BatchProcessItemVM> itemsFromConf = this.CreateProcessItems(this.batchConf);
      Messenger.Default.Register<BatchUIOperationMessage>((object) this, new Action<BatchUIOperationMessage>(this.HandleManagerVmMessage));
      BatchManagerVM itemsVM = new BatchManagerVM(itemsFromConf, (IEnumerable<BatchableItemVM>) batchableItems);
      // The transaction is committed whether the dialog was accepted or cancelled.
      using (Transaction transaction = new Transaction(this.Document, CRevString.localStr(45502, "Batch Manager")))
      {
        transaction.Start();
        bool accepted = this.ShowDialog(itemsVM);
        if (accepted && itemsVM.PostRunProcess != null)
        {
          // Builds the processes to run from the configuration and the dialog's PostRunProcess; a
          // null or empty result runs nothing.
          List<BatchProcess> batchProcessList = this.batchConf.CreateRunnableProcesses(itemsVM.PostRunProcess);
          if (batchProcessList != null && batchProcessList.Any<BatchProcess>())
            batchProcessList.ForEach((Action<BatchProcess>) (bp =>
            {
              if (bp == null)
                return;
              List<BatchItem> items = bp.Items;
              // Processes whose item list is null or empty are skipped.
              if ((items != null ? (items.Any<BatchItem>() ? 1 : 0) : 0) == 0)
                return;
              // Each process gets its own executor that carries that process's StopOnFail setting.
              new BatchExecutor(this.Application)
              {
                StopOnFailure = bp.StopOnFail
              }.ExecuteAsync(this.Document, bp.Items, (Action<BatchStatus>) (status =>
              {
                string statusText;
                // Any status other than partly failed or failed is reported as success.
                switch (status)
                {
                  case BatchStatus.ExecutionPartlyFailed:
                    statusText = CRevString.localStr(45552, "Partly failed");
                    break;
                  case BatchStatus.ExecutionFailed:
                    statusText = CRevString.localStr(45550, "Failed");
                    break;
                  default:
                    statusText = CRevString.localStr(45548, "Success");
                    break;
                }
                // The message ends with the directory of the default log file location, using
                // "\n\r" pairs as line breaks.
                string message = CRevString.localStr(45554, "Execution completed.") + " (" + statusText + ") " + CRevString.localStr(45556, "For more detailed information, please revise the logs.") + "\n\r\n\r" + CRevString.localStr(45558, "Logs folder:") + "\n\r" + BatchUtils.DefaultLogFileLocation("FooBar").DirectoryName;
                CRevUIUtils.errMsg(0, message);
              }));
            }));
        }
        transaction.Commit();
        return accepted;
      }
    }

    /// <summary>
    /// Returns null when no path is configured or the file status is not OK; an OK file that
    /// deserializes to null starts from an empty configuration.
    /// </summary>
    private BatchProcessConfiguration FetchConfig()
    {
      this.confPathStr = CRevDocumentUtil.getConfFilePath(this.Document, ConfFolderId.BATCH_INFO);
      if (string.IsNullOrEmpty(this.confPathStr))
      {
        CRevUIUtils.errMsg(45504, "No configuration file path defined. Please, check the BelviLix options.");
        return null;
      }
      BatchProcessConfiguration userCfg = SerializeXmlBase.FromXmlFile<BatchProcessConfiguration>(this.confPathStr);
      FileStatus fileStatus = FileUtils.GetFileStatus(this.confPathStr);
      CRevUIUtils.GetFileStatus(fileStatus);
      if (fileStatus != FileStatus.FILE_STATUS_OK)
        return null;
      if (userCfg == null)
        userCfg = new BatchProcessConfiguration();
      BatchProcessConfiguration templates = BatchUtils.FetchReactiveProcessTemplates();
      // Drops reactive processes whose GlobalId no longer matches a template; non-reactive
      // processes are always kept.
      userCfg.BatchProcesses.RemoveAll((Predicate<BatchProcess>) (bp => bp.Type == BatchProcessType.Reactive && templates.FindBatchProcess(bp.GlobalId) == null));
      // Each template overwrites the name, description, type, trigger binding and id of the user
      // process with the same GlobalId, or is appended as a new process; fields not copied here
      // keep their saved values.
      templates.BatchProcesses.ForEach((Action<BatchProcess>) (bp =>
      {
        BatchProcess batchProcess = userCfg.FindBatchProcess(bp.GlobalId);
        if (batchProcess == null)
        {
          batchProcess = new BatchProcess();
          userCfg.BatchProcesses.Add(batchProcess);
        }
        batchProcess.Name = bp.Name;
        batchProcess.Description = bp.Description;
        batchProcess.Type = bp.Type;
        batchProcess.TriggerBinding = bp.TriggerBinding;
        batchProcess.GlobalId = bp.GlobalId;
      }));
      // Runs after the merge, so it sees the final process list.
      userCfg.PostDeSerializationOperations(this.batchServer);
      return userCfg;
    }

    /// <summary>
    /// Handles dialog requests against the in-memory batchConf; Save writes it, with all earlier
    /// edits, to confPathStr. SaveTriggers does nothing and unknown operations throw.
    /// </summary>
    private void HandleManagerVmMessage(BatchUIOperationMessage msg)
    {
      switch (msg.Operation)
      {
        case BatchUIOperation.SaveBatchProcesses:
          CRevUIUtils.GetFileStatus(this.batchConf.SaveToFile(this.confPathStr));
          break;
        case BatchUIOperation.NewBatchProcess:
          this.AddNewBatchProcess(msg.Content as BatchProcess);
          break;
        case BatchUIOperation.RemoveBatchProcess:
          // Content must be a boxed Guid here; any other type throws on the cast.
          this.RemoveBatchProcess((Guid) msg.Content);
          break;
        case BatchUIOperation.EditBatchProcess:
          this.EditBatchProcess(msg.Content as BatchProcess);
          break;
        case BatchUIOperation.SaveTriggers:
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private bool ShowDialog(BatchManagerVM vm)
    {
      BatchManagerWindow batchManagerWindow = new BatchManagerWindow();
      ((Window) batchManagerWindow).Title = string.Format("{0} - {1}", CRevString.localStr(45502, "Batch Manager"), this.confPathStr);
      WindowConfiguration config = this.CreateDefaultWindowConfiguration(vm);
      return WindowManager.Instance.ShowWindow((Window) batchManagerWindow, config);
    }

    private IEnumerable<BatchProcessItemVM> CreateProcessItems(
      BatchProcessConfiguration bc)
    {
      // Select is deferred, so the view models are only created when the sequence is enumerated.
      IEnumerable<BatchProcessItemVM> batchProcessItemVms = bc.BatchProcesses.Select<BatchProcess, BatchProcessItemVM>((Func<BatchProcess, BatchProcessItemVM>) (bp => new BatchProcessItemVM(bp)));
      return batchProcessItemVms;
    }

    /// <summary>
    /// Never returns null: a null command list yields an empty list.
    /// </summary>
    private List<BatchableItemVM> FetchBatchableItems()
    {
      IList<IBatchable> commands = this.batchServer.GetCommands();
      IEnumerable<BatchableItemVM> batchableItemVms = commands?.Select<IBatchable, BatchableItemVM>((Func<IBatchable, BatchableItemVM>) (b => new BatchableItemVM(b.Title, b.Comments, this.batchServer.GetOptionsInfo(b), (IGlobalBatchItem) b)
      {
        UniqueId = b.GlobalId
      }));
      List<BatchableItemVM> list = batchableItemVms != null ? batchableItemVms.ToList<BatchableItemVM>() : (List<BatchableItemVM>) null;
      if (list == null)
        list = new List<BatchableItemVM>();
      return list;
    }

    private void AddNewBatchProcess(BatchProcess bp)
    {
      if (bp == null)
        return;
      this.batchConf.BatchProcesses.Add(bp);
    }

    private void EditBatchProcess(BatchProcess bp)
    {
      if (bp == null)
        return;
      // Renames every item that references the edited process to the process's new name.
      List<BatchItem> batchItemList = this.batchConf.FindReferenceItems(bp.GlobalId);
      batchItemList.ForEach((Action<BatchItem>) (bi => bi.Name = bp.Name));
    }

    private void RemoveBatchProcess(Guid id)
    {
      // Removes the first process with the id, then strips references to that id from every
      // remaining process.
      BatchProcess batchProcess = this.batchConf.BatchProcesses.FirstOrDefault<BatchProcess>((Func<BatchProcess, bool>) (bp => bp.GlobalId.Equals(id)));
      if (batchProcess != null)
        this.batchConf.BatchProcesses.Remove(batchProcess);
      this.batchConf.BatchProcesses.ForEach((Action<BatchProcess>) (bp => bp.SeekAndRemoveReference(id)));
    }

    /// <summary>
    /// Shows a localized error for each non-OK status; OK shows nothing, and unlisted values get a
    /// generic message.
    /// </summary>
    private void FileWarning(FileStatus fileStatus)
    {
      switch (fileStatus)
      {
        case FileStatus.FILE_STATUS_OK:
          break;
        case FileStatus.FILE_STATUS_READ_ONLY:
          CRevUIUtils.errMsg(914, "File is read only.");
          break;
        case FileStatus.FILE_STATUS_LOCKED:
          CRevUIUtils.errMsg(908, "File is locked.");
          break;
        case FileStatus.FILE_STATUS_ACCESS_DENIED:
          CRevUIUtils.errMsg(910, "File access not authorized.");
          break;
        case FileStatus.FILE_STATUS_BAD_LOCATION:
          CRevUIUtils.errMsg(912, "File location not accessible.");
          break;
        default:
          CRevUIUtils.errMsg(30720, "Unknown error.");
          break;
      }
    }
  }
}
