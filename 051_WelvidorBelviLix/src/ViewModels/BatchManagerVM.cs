/*
 * Backs a window for managing batch processes: a sorted, filtered process list that shows either
 * normal or reactive processes, an available-items list, and a duplicating selected-items list for
 * the current process. When the current process is about to change, UpdateConfigModel copies
 * selected-list priorities and option paths back into the outgoing process's items. After it
 * changes, RefreshBatchProcess rebuilds the selected list from the new process's items. Add, edit,
 * remove and save open dialogs by pulsing bool properties and announce changes through Messenger
 * as BatchUIOperationMessage. Most edits set the shared changesDone flag, and selfChange holds
 * back refreshes and notifications while the class changes state itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// ConfirmOnOK and ConfirmOnCancel both route to AskLoseChanges, so leaving the window either way
  /// asks only when there are unsaved changes.
  /// </summary>
  internal class BatchManagerVM : WindowVM, IConfirmOnExitVM
  {
    /// <summary>
    /// Data source of AvailableCommands, holding the batchables passed in plus one entry per normal
    /// process; entries for removed processes are taken out here too.
    /// </summary>
    private ObservableCollection<BatchableItemVM> currentBatchables;
    /// <summary>
    /// Dirty flag that enables SaveCommand and triggers the lose-changes prompt; cleared by a save
    /// and at the end of CreateBatchProcessList.
    /// </summary>
    private bool changesDone;
    /// <summary>
    /// True while this class changes ShowReactive or the reactive active states itself;
    /// RefreshBatchProcess then returns early and the ActiveStateChanged handler skips its
    /// AllReactiveEnabled notification.
    /// </summary>
    private bool selfChange;
    /// <summary>
    /// Last selected process per mode, set by SetCurrentProcess, so switching ShowReactive back
    /// returns to the same process.
    /// </summary>
    BatchProcessItemVM currentBatchProcess;
    BatchProcessItemVM currentReactiveProcess;

    public BatchManagerVM(IEnumerable<BatchProcessItemVM> processItems, IEnumerable<BatchableItemVM> batchables)
    {
      selfChange = false;
      changesDone = false;
      // The ObservableCollection constructor enumerates the Select at once, so each incoming
      // batchable is reset to inactive with role NotUsed before any list sees it.
      currentBatchables = new ObservableCollection<BatchableItemVM>(batchables.Select(bi =>
                                                                                      {
                                                                                        bi.IsActive = false;
                                                                                        bi.Role = (int)BatchItemRole.NotUsed;
                                                                                        return bi;
                                                                                      }));

      SortCommand = new RelayCommand(ApplySortCommand, CanApplySortCommand);
      SaveCommand = new RelayCommand(ExecuteSaveCommand, CanExecuteSaveCommand);
      RunCommand = new RelayCommand(ExecuteRunCommand, CanExecuteRunCommand);
      // Add has no CanExecute, so it is always enabled.
      AddConfItemCommand = new RelayCommand(ExecuteAddItemCommand);
      EditConfItemCommand = new RelayCommand(ExecuteEditItemCommand, CanExecuteEditItemCommand);
      RemoveConfItemCommand = new RelayCommand(ExecuteRemoveItemCommand, CanExecuteRemoveItemCommand);
      OptionsText = CRevString.localStr(45546, "Options");
      ItemOptionsPath =
        new CRevBrowseEditAndButtonVM(CRevString.localStr(45506, "Browse..."))
          {TextField = string.Empty};
      ItemOptionsPath.BrowseAccepted += ItemOptionsPathOnBrowseAccepted;
      ItemOptionsPath.FileFilter = "XML files (.xml)|*.xml";

      // Order matters: the process list's CurrentChanged handler works on SelectedCommands, so the
      // item lists must exist first, and AddProcessesToAvailableItems reads
      // BatchProcessList.SourceCollection, so it must come last.
      CreateBatchItemLists();
      CreateBatchProcessList(processItems);
      AddProcessesToAvailableItems();
    }

    public bool ShowReactive
    {
      get { return PropertyValue<bool>(() => ShowReactive); }
      set
      {
        // With selfChange set, the CurrentChanged raised by Refresh does not rebuild the selected
        // list partway through the mode switch, because RefreshBatchProcess returns early.
        selfChange = true;
        SetPropertyValue(() => ShowReactive, value);
        BatchProcessList.Refresh();
        AvailableCommands.Items.SetSelectedItems(new List<SimpleItemVM>(), false);
        selfChange = false;

        var newProcess = value ? currentReactiveProcess : currentBatchProcess;
        // Falls back to the first process the filtered, sorted view shows, or null if the new mode
        // has none.
        newProcess = newProcess ?? BatchProcessList.Cast<BatchProcessItemVM>().FirstOrDefault();

        // A different process is selected through MoveCurrentTo, whose CurrentChanged handler does
        // the refresh; otherwise the current item does not change and the same steps run here
        // directly.
        if ((newProcess != null) && (!newProcess.Equals(BatchProcessList.CurrentItem)))
        {
          BatchProcessList.MoveCurrentTo(newProcess);
        }
        else
        {
          SetCurrentProcess(newProcess);
          RefreshBatchProcess();
          ResetAvailableItemSelections();
        }

        AvailableCommands.Items.Refresh();
      }
    }

    public bool EditEnabled
    {
      get { return PropertyValue<bool>(() => EditEnabled); }
      set { SetPropertyValue(() => EditEnabled, value); }
    }

    public bool StopOnFail
    {
      get { return PropertyValue<bool>(() => StopOnFail); }
      set
      {
        // Only a real change marks the window dirty; RefreshBatchProcess writes this property
        // through SetPropertyValue, so loading a process never does.
        if (StopOnFail != value)
        {
          changesDone = true;
        }
        SetPropertyValue(() => StopOnFail, value);
      }
    }

    public bool? AllReactiveEnabled
    {
      // Three-state value for a checkbox: true when every reactive process is active, null when
      // only some are, false when none are or none exist. With 3 reactive processes of which 2 are
      // active, it returns null.
      get
      {
        var allReactives = BatchProcessList.SourceCollection.Cast<BatchProcessItemVM>().Where(pb => pb.IsReactive).ToList();

        if (allReactives.Any(bp => bp.IsActive))
        {
          return allReactives.All(bp => bp.IsActive) ? true : (bool?)null;
        }

        return false;
      }
      set
      {
        // A null (indeterminate) value counts as false and disables every reactive process.
        bool enableState = value.GetValueOrDefault();
        try
        {
          // Each process's ActiveStateChanged handler still writes its model's IsActive and sets
          // changesDone, but selfChange stops it from notifying once per process, so one
          // notification follows the loop.
          selfChange = true;
          BatchProcessList.SourceCollection.Cast<BatchProcessItemVM>().Where(pb => pb.IsReactive).ToList().ForEach(pb => pb.IsActive = enableState);
          NotifyPropertyChanged(() => AllReactiveEnabled);
        }
        finally
        {
          selfChange = false;
        }
      }
    }


    public CRevQuickSelectionListVM AvailableCommands { get; private set; }

    public CRevQuickSelectionListVM SelectedCommands { get; private set; }

    public bool OptionsEnalbed
    {
      get { return PropertyValue<bool>("OptionsEnalbed"); }
      set { SetPropertyValue("OptionsEnalbed", value); }
    }

    public string OptionsText
    {
      get { return PropertyValue<string>("OptionsText"); }
      set { SetPropertyValue("OptionsText", value); }
    }

    public BatchProcessItemVM CurrentProcess
    {
      get { return PropertyValue<BatchProcessItemVM>("CurrentProcess"); }
      set { SetPropertyValue("CurrentProcess", value); }
    }

    /// <summary>
    /// AskLoseChanges sets this true then false and reads CancelWarningResult right away, so
    /// whatever reacts to the change must set that result before the setter returns; AskRemoveItem
    /// with ConfirmRemoveResult works the same way.
    /// </summary>
    public bool AskLoseChangesOnCancel
    {
      get { return PropertyValue<bool>("AskLoseChangesOnCancel"); }
      set { SetPropertyValue("AskLoseChangesOnCancel", value); }
    }

    public bool AskRemoveItem
    {
      get { return PropertyValue<bool>("AskRemoveItem"); }
      set { SetPropertyValue("AskRemoveItem", value); }
    }

    public string AskRemoveItemText
    {
      get { return PropertyValue<string>("AskRemoveItemText"); }
      set { SetPropertyValue("AskRemoveItemText", value); }
    }

    public MessageBoxResult ConfirmRemoveResult
    {
      get { return PropertyValue<MessageBoxResult>("ConfirmRemoveResult"); }
      set { SetPropertyValue("ConfirmRemoveResult", value); }
    }

    public MessageBoxResult CancelWarningResult
    {
      get { return PropertyValue<MessageBoxResult>("CancelWarningResult"); }
      set { SetPropertyValue("CancelWarningResult", value); }
    }

    public BatchItemEditVM BatchConfEdit
    {
      get { return PropertyValue<BatchItemEditVM>("BatchConfEdit"); }
      private set { SetPropertyValue("BatchConfEdit", value); }
    }

    public CRevBrowseEditAndButtonVM ItemOptionsPath { get; private set; }

    public ListCollectionView BatchProcessList { get; private set; }

    public RelayCommand AddConfItemCommand { get; private set; }

    public RelayCommand EditConfItemCommand { get; private set; }

    public RelayCommand RemoveConfItemCommand { get; private set; }

    public RelayCommand SortCommand { get; private set; }

    public RelayCommand SaveCommand { get; private set; }

    public RelayCommand RunCommand { get; private set; }

    /// <summary>
    /// Stays null until RunCommand stores the current process's model here.
    /// </summary>
    public BatchProcess PostRunProcess { get; private set; }

    public bool ConfirmOnOK()
    {
      return AskLoseChanges();
    }

    public bool ConfirmOnCancel()
    {
      return AskLoseChanges();
    }

    private bool AskLoseChanges()
    {
      // Without unsaved changes the window may close without a prompt.
      if (!changesDone)
      {
        return true;
      }
      
      AskLoseChangesOnCancel = true;
      AskLoseChangesOnCancel = false;
      return CancelWarningResult == MessageBoxResult.Yes;

    }

    private void ExecuteSaveCommand(object obj)
    {
      // Runs first so the current process's selected-item priorities and option paths reach the
      // model before the save messages go out.
      UpdateConfigModel();
      
      SaveConfig();

      // After saving, a process is flagged valid when its Validate returns true; this matches
      // CanExecuteRunCommand, which allows running only when Validate returns true.
      BatchProcessList.SourceCollection.OfType<BatchProcessItemVM>().ToList().ForEach(bpsi => bpsi.IsValid = bpsi.Attachment.Validate());
      changesDone = false;
    }

    private bool CanExecuteSaveCommand(object obj)
    {
      return changesDone;
    }

    private void ApplySortCommand(object sortStep)
    {
      changesDone = true;
      int step = 0;
      // The parameter is parsed from its text, so "-1" gives step -1; text that is not a number
      // leaves the order alone but still marks changes.
      if (int.TryParse(sortStep.ToString(), out step))
      {
        SelectedCommands.StepCurrentItemSortOrder(step);
      }
    }

    private bool CanApplySortCommand(object sortStep)
    {
      return (SelectedCommands.Items.Count > 0) && (SelectedCommands.Items.SelectedCount > 0);
    }

    private bool CanExecuteRunCommand(object obj)
    {
      // Reactive processes are never run from here; only the current normal process whose model
      // validates can run.
      if (ShowReactive)
      {
        return false;
      }

      var currentProcess = BatchProcessList?.CurrentItem as BatchProcessItemVM;

      if (currentProcess == null)
      {
        return false;
      }

      return currentProcess.Attachment.Validate();
    }

    private void ExecuteRunCommand(object obj)
    {
      var currentProcess = BatchProcessList.CurrentItem as BatchProcessItemVM;
      if (currentProcess == null)
      {
        return;
      }

      PostRunProcess = currentProcess.Attachment;
    }

    private void ExecuteRemoveItemCommand(object obj)
    {
      var toRemoveItem = BatchProcessList.CurrentItem as BatchProcessItemVM;
      // Looks for any reactive process with an item whose ProcessRef equals the removed process's
      // GlobalId, so the prompt can warn about it. CanExecuteRemoveItemCommand keeps this from
      // running without a current item.
      bool anyReactiveUsingItem = BatchProcessList.SourceCollection.Cast<BatchProcessItemVM>().Any(bpi => bpi.IsReactive && bpi.Attachment.Items.Any(bi => bi.ProcessRef == toRemoveItem.Attachment.GlobalId));

      string msg = CRevString.localStr(45510, "Are you sure you want to remove the selected item?");
      if (anyReactiveUsingItem)
      {
        msg = CRevString.localStr(45514, "This item is used by another reactive process.") + " " + msg;
      }
      AskRemoveItemText = msg;
      AskRemoveItem = true;
      AskRemoveItem = false;
      if (ConfirmRemoveResult == MessageBoxResult.Yes)
      {
        changesDone = true;
        // Listeners get the UniqueId before the view drops the item; MoveCurrentToFirst then fires
        // the changing and changed handlers, which save back and rebuild for the new current
        // process.
        Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.RemoveBatchProcess) { Content = toRemoveItem.UniqueId });
        BatchProcessList.Remove(toRemoveItem);
        BatchProcessList.MoveCurrentToFirst();
        BatchProcessList.Refresh();

        // The available-items entry matching the removed process's GlobalId goes too, so it can no
        // longer be chosen.
        var batchable = currentBatchables.Cast<BatchableItemVM>().FirstOrDefault(item => item.Attachment.GlobalId == toRemoveItem.Attachment.GlobalId);
        if( batchable != null)
        {
          currentBatchables.Remove(batchable);
        }
      }
    }

    private bool CanExecuteRemoveItemCommand(object obj)
    {
      return BatchProcessList.CurrentItem != null;
    }

    private void ExecuteAddItemCommand(object obj)
    {
      // The validator reports a name as taken when any process the filtered view shows has it,
      // compared with the current culture and case-sensitive.
      BatchConfEdit = new BatchItemEditVM(name => BatchProcessList.Cast<BatchProcessItemVM>().Any(bpivm => string.Equals(name, bpivm.Attachment.Name, StringComparison.CurrentCulture)));
      BatchConfEdit.Tittle = CRevString.localStr(45508, "Add Batch Process");
      BatchConfEdit.InputValue1 = string.Empty;
      BatchConfEdit.InputValue2 = string.Empty;
      // DialogResult is read right after IsOpen is set, so the dialog must finish before this
      // setter returns.
      BatchConfEdit.IsOpen = true;

      if (BatchConfEdit.DialogResult == ModalDlgResults.OK)
      {
        changesDone = true;
        // The name is trimmed and a null description becomes empty.
        var bp = new BatchProcess {Name = BatchConfEdit.InputValue1.Trim(), Description = BatchConfEdit.InputValue2?.Trim() ?? string.Empty };

        Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.NewBatchProcess) { Content = bp });
        BatchProcess newBatchProcess = bp;
        BatchProcessItemVM addProcess = new BatchProcessItemVM(newBatchProcess) { UniqueId = newBatchProcess.GlobalId };
        // AddNewItem followed by CommitNew puts the process into the view's source; MoveCurrentTo
        // then selects it, which rebuilds the selected list for it.
        BatchProcessList.AddNewItem(addProcess);
        BatchProcessList.CommitNew();
        BatchProcessList.MoveCurrentTo(addProcess);

        // The new process also becomes an available item, like the entries
        // AddProcessesToAvailableItems creates.
        var newBatch = new BatchableItemVM(addProcess.Text1, string.Empty, addProcess.Attachment) {UniqueId = addProcess.UniqueId};
        newBatch.IsActive = false;
        currentBatchables.Add(newBatch);
      }
    }

    private void ExecuteEditItemCommand(object obj)
    {
      BatchProcessItemVM processItem = BatchProcessList.CurrentItem as BatchProcessItemVM;
      // The process being edited is left out of the duplicate check, so keeping its own name is
      // allowed; while CurrentProcess is null no name counts as taken.
      BatchConfEdit = new BatchItemEditVM(name => BatchProcessList.Cast<BatchProcessItemVM>().Any(bpivm => CurrentProcess != null && (!CurrentProcess.Attachment.Equals(bpivm.Attachment) && string.Equals(name, bpivm.Attachment.Name, StringComparison.CurrentCulture))));
      BatchConfEdit.Tittle = CRevString.localStr(45512, "Edit Batch Process");
      BatchConfEdit.InputValue1 = processItem.Text1;
      BatchConfEdit.InputValue2 = processItem.Text2;
      BatchConfEdit.IsOpen = true;

      if (BatchConfEdit.DialogResult == ModalDlgResults.OK)
      {
        changesDone = true;
        processItem.Text1 = BatchConfEdit.InputValue1;
        processItem.Text2 = BatchConfEdit.InputValue2?.Trim() ?? string.Empty;
        var bp = processItem.Attachment;
        if (bp != null)
        {
          bp.Name = processItem.Text1;
          bp.Description = processItem.Text2;
          // The matching available-items entry gets the new name so both lists show the same text.
          var batchable = currentBatchables.FirstOrDefault(bivm => bivm.Attachment.GlobalId == bp.GlobalId);
          if (batchable != null)
          {
            batchable.Text1 = bp.Name;
          }
          Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.EditBatchProcess) { Content = bp });
        }
      }
    }

    private bool CanExecuteEditItemCommand(object obj)
    {
      var batchProcess = BatchProcessList.CurrentItem as BatchProcessItemVM;

      if (batchProcess == null)
      {
        return false;
      }

      // Reactive processes cannot be edited.
      return !batchProcess.IsReactive;
    }

    private void UpdateConfigModel()
    {
      var batchProcess = BatchProcessList.CurrentItem as BatchProcessItemVM;
      List<BatchItem> cmds = null;

      if (batchProcess?.Attachment == null)
      {
        return;
      }

      // Reactive processes always store StopOnFail as false.
      batchProcess.Attachment.StopOnFail = !batchProcess.IsReactive && StopOnFail;
      cmds = batchProcess.Attachment.Items;
      // Because this also runs on CurrentChanging, it still sees the outgoing process. Model items
      // are matched to selected entries with Equals, given their OptionsPath and Priority, then
      // sorted.
      cmds?.ForEach(bi =>
                    {
                      var matchItem = SelectedCommands.Items.Cast<BatchItemVM>().FirstOrDefault(bivm => bivm.Attachment.Equals(bi));
                      if (matchItem != null)
                      {
                        bi.OptionsPath = matchItem.Attachment.OptionsPath;
                        bi.SortPriority = matchItem.Priority;
                      }
                    });
      cmds?.Sort();
    }

    /// <summary>
    /// Called from CopyFunc when an item is copied into the selected list; with no current process
    /// the new item is kept in no model.
    /// </summary>
    private void AddToCurrentConfig(BatchItem bi)
    {
      BatchProcessItemVM currentItemVM = BatchProcessList.CurrentItem as BatchProcessItemVM;
      if (currentItemVM?.Attachment != null)
      {
        currentItemVM.Attachment.Items.Add(bi);
      }
    }

    private void AddProcessesToAvailableItems()
    {
      // Only processes of type Normal become available items.
      var processItems = BatchProcessList.SourceCollection.OfType<BatchProcessItemVM>().Where(bpi => bpi?.Attachment?.Type == BatchProcessType.Normal);
      processItems.ToList().ForEach(pr =>
                                 {
                                   var item = new BatchableItemVM(pr.Text1, string.Empty, pr.Attachment) {UniqueId = pr.UniqueId};
                                   item.IsActive = false;
                                   currentBatchables.Add(item);
                                 });
    }

    private void CreateBatchProcessList(IEnumerable<BatchProcessItemVM> processItems)
    {
      var batchProceses = processItems.ToList();
      batchProceses.ForEach(bpvm =>
                            {
                              // Only reactive processes get this handler, which copies the view
                              // model's IsActive into its model and marks changes.
                              if( bpvm.IsReactive)
                              {
                                bpvm.ActiveStateChanged += (sender, args) =>
                                                           {
                                                             var bpi = (BatchProcessItemVM)sender;
                                                             bpi.Attachment.IsActive = bpi.IsActive;
                                                             changesDone = true;
                                                             if (!selfChange)
                                                             {
                                                               NotifyPropertyChanged(() => AllReactiveEnabled);
                                                             }
                                                           };
                              }
                            });
      BatchProcessList = new ListCollectionView(batchProceses);
      BatchProcessList.CurrentChanged += BatchProcessListCurrentChanged;

      // First sort key descending, then by Text1 ascending.
      BatchProcessList.SortDescriptions.Add(new SortDescription("IsRevitReactive", ListSortDirection.Descending));
      BatchProcessList.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
      // The view shows only reactive processes when ShowReactive is set and only non-reactive ones
      // otherwise.
      BatchProcessList.Filter = o =>
                                {
                                  BatchProcessItemVM bpvm = (BatchProcessItemVM)o;
                                  if (!ShowReactive)
                                  {
                                    return !bpvm.IsReactive;
                                  }

                                  return bpvm.IsReactive;
                                };
      BatchProcessList.CurrentChanging += OnConfigurationListOnCurrentChanging;

      // Building the list counts as no change.
      changesDone = false;
    }

    private void CreateBatchItemLists()
    {
      AvailableCommands = new CRevQuickSelectionListVM(CRevString.localStr(45516, "Available items"));

      // reactive mode offers only processes not yet selected; normal mode offers only non-process commands
      AvailableCommands.SourceFilter = o =>
                                       {
                                         BatchableItemVM bivm = (BatchableItemVM)o;

                                         if (ShowReactive && (bivm.ItemRole == BatchItemRole.Process))
                                         {
                                           // A process already in the selected list is hidden so
                                           // it cannot be added twice.
                                           return !AvailableCommands.TargetList.Items.SourceCollection.Cast<BatchItemVM>().Any(targetItem => targetItem.Equals(bivm));
                                         }

                                         return (!ShowReactive) && (bivm.ItemRole != BatchItemRole.Process);
                                       };
      AvailableCommands.SetDataSource(currentBatchables);
      AvailableCommands.Items.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
      // Turns a copied batchable into a new BatchItem: a process attachment becomes an item that
      // refers to it by name and GlobalId, anything else is wrapped in a BatchCommand. The item
      // also joins the current process's model at once.
      AvailableCommands.CopyFunc = o =>
                                   {
                                     var bivm = o as BatchableItemVM;

                                     if (bivm == null)
                                     {
                                       return null;
                                     }
                                     BatchProcess processAttachment = bivm.Attachment as BatchProcess;
                                     BatchItem bi = (processAttachment != null) ? new BatchItem(processAttachment.Name, processAttachment.GlobalId) : new BatchItem(new BatchCommand((IBatchable)bivm.Attachment));
                                     bi.OptionsInfo = new BatchOptionsInfo(bivm.EnableOptions, bivm.OptionsText);
                                     AddToCurrentConfig(bi);
                                     return new BatchItemVM(bi) { UniqueId = bi.ProcessRef};
                                   };
      AvailableCommands.ItemStateChanged += AvailableCommandsItemStateChanged;

      SelectedCommands = AvailableCommands.CreateDuplicatingTargetList(CRevString.localStr(45520, "Selected items"), typeof(List<BatchItemVM>));
      // Selected items are ordered by Priority, then Text1.
      SelectedCommands.Items.SortDescriptions.Add(new SortDescription("Priority", ListSortDirection.Ascending));
      SelectedCommands.Items.SortDescriptions.Add(new SortDescription("Text1", ListSortDirection.Ascending));
      // Fills the options panel from the newly current selected item; an empty description falls
      // back to the localized "Options" text.
      SelectedCommands.Items.CurrentChanged += (sender, args ) =>
                                                {
                                                  ListCollectionView cv = sender as ListCollectionView;
                                                  BatchItemVM biVM = cv.CurrentItem as BatchItemVM;
                                                  if (biVM != null)
                                                  {
                                                    var text = biVM.Attachment.OptionsInfo.Description;
                                                    OptionsEnalbed = biVM.Attachment.OptionsInfo.IsRequired;
                                                    OptionsText = string.IsNullOrEmpty(text) ? CRevString.localStr(45546, "Options") : text;
                                                    ItemOptionsPath.TextField = biVM.Attachment.OptionsPath;
                                                  }
                                                };
    }

    private void OnConfigurationListOnCurrentChanging(object sender, CurrentChangingEventArgs args)
    {
      UpdateConfigModel();
    }

    private void BatchProcessListCurrentChanged(object sender, EventArgs e)
    {
      RefreshBatchProcess();
      if (ShowReactive)
      {
        AvailableCommands.Items.Refresh();
      }
      ResetAvailableItemSelections();
    }

    private void ResetAvailableItemSelections()
    {
      // Moves both lists to their Empty placeholders and clears IsSelected on every source entry,
      // so no selection carries over from another process.
      AvailableCommands.Items.MoveCurrentTo(BatchableItemVM.Empty);
      AvailableCommands.TargetList.Items.MoveCurrentTo(BatchItemVM.Empty);
      AvailableCommands.Items.SourceCollection.Cast<BatchableItemVM>().ToList().ForEach(bivm => bivm.IsSelected = false);
      AvailableCommands.TargetList.Items.SourceCollection.Cast<BatchItemVM>().ToList().ForEach(bivm => bivm.IsSelected = false);

    }
    private void RefreshBatchProcess()
    {
      // Skipped while selfChange is set.
      if (selfChange) return;

      EditEnabled = false;
      // Every selected entry is removed, then one BatchItemVM per model item is added back after
      // sorting, so the list always mirrors the model.
      SelectedCommands.Items.Cast<SimpleItemVM>().ToList().ForEach(si => AvailableCommands.RemoveTargetListItem(si));
      List<BatchItem> batches = null;
      BatchProcessItemVM currentProcess = BatchProcessList.CurrentItem as BatchProcessItemVM;
      SetCurrentProcess(currentProcess);
      if(currentProcess != null)
      {
        EditEnabled = true;
        // Set through SetPropertyValue so the StopOnFail setter's dirty check is bypassed; a
        // reactive process always shows false.
        var enableStopOnFail = !currentProcess.IsReactive && currentProcess.Attachment.StopOnFail;
        SetPropertyValue(() => StopOnFail, enableStopOnFail);
        batches = currentProcess.Attachment.Items;
      }

      batches?.Sort();
      batches?.ForEach(bi =>
                         {
                           var bivm = new BatchItemVM(bi) {UniqueId = bi.ProcessRef};
                           AvailableCommands.AddToTargetList(bivm);
                         });
    }

    private void SetCurrentProcess(BatchProcessItemVM batchProcess)
    {
      // A null process leaves both remembered processes and CurrentProcess unchanged.
      if (batchProcess == null)
      {
        return;
      }

      if (ShowReactive)
      {
        // A process of the wrong kind for the current mode clears the remembered process and
        // CurrentProcess.
        currentReactiveProcess = batchProcess.IsReactive ? batchProcess : null;
        CurrentProcess = currentReactiveProcess;
      }
      else
      {
        currentBatchProcess = !batchProcess.IsReactive ? batchProcess : null;
        CurrentProcess = currentBatchProcess;
      }
    }

    private void AvailableCommandsItemStateChanged(object sender, EventArgs e)
    {
      var currentItemVM = BatchProcessList.CurrentItem as BatchProcessItemVM;
      var cmds = currentItemVM?.Attachment?.Items;
      if (cmds == null)
      {
        return;
      }

      SimpleItemVM item = sender as SimpleItemVM;
      // On activation the model item was already added by CopyFunc, so only the flag is set; on
      // deactivation the sender's BatchItem leaves the current process's model.
      if (item?.IsActive == true)
      {
        changesDone = true;
      }
      else if (item?.IsActive == false)
      {
        BatchItemVM bivm = sender as BatchItemVM;
        cmds.Remove(bivm.Attachment);
        changesDone = true;
      }
      // In reactive mode a process taken out of the selected list must reappear among the
      // available items, so the filter is rerun.
      if (ShowReactive)
      {
        AvailableCommands.Items.Refresh();
      }
    }

    private void ItemOptionsPathOnBrowseAccepted(object sender, EventArgs e)
    {
      // The browsed path goes into the current selected item's model, and SetRole runs on that
      // item.
      BatchItemVM currentItemVM = SelectedCommands.Items.CurrentItem as BatchItemVM;
      if (currentItemVM != null)
      {
        changesDone = true;
        currentItemVM.Attachment.OptionsPath = ItemOptionsPath.TextField;
        currentItemVM.SetRole();
      }
    }

    private void SaveConfig()
    {
      
      // Processes are saved first, then triggers.
      Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.SaveBatchProcesses));
      Messenger.Default.Send(new BatchUIOperationMessage(this, BatchUIOperation.SaveTriggers));
    }

    /// <summary>
    /// Does for one item what the loop in UpdateConfigModel does for all: copies OptionsPath and
    /// Priority from the matching selected entry.
    /// </summary>
    private void UpdateItemFromSelection(BatchItem bi)
    {
      var item = SelectedCommands.Items.Cast<BatchItemVM>().FirstOrDefault(bivm => bivm.Attachment.Equals(bi));

      if (item != null)
      {
        bi.OptionsPath = item.Attachment.OptionsPath;
        bi.SortPriority = item.Priority;
      }
    }
  }
}
