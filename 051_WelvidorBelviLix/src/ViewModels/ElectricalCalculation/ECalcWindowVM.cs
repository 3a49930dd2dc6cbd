/*
 * Runs the electrical calculation window: Init builds a sorted tree of panel items and the project
 * properties, and selecting a tree item rebuilds the property group tabs shown for it. Buttons on
 * three tool panels send numeric command ids, 1 to 7, to update, cancel, project-property,
 * calculate, validate and export actions. Validation, calculation, export and project update are
 * done by delegates passed to the constructor, and each run adds a numbered tab to Results. The
 * changesPending flag is shared by these actions: it blocks calculation and export and triggers
 * confirmation on cancel. Dialogs are requested by setting a bool property to true and straight
 * back to false, and the outcome is read from ConfirmResult or the OpenFile properties right
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.Features.Electrical.Utils;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.ViewModels.Dialogs;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
  internal class ECalcWindowVM : WindowVM, IConfirmOnExitVM, IRevToolPanelsSource, IDisposable
  {
    /// <summary>
    /// Called only by the product selection dialog built in ExecuteSelectProductCommand, which
    /// receives this delegate.
    /// </summary>
    public delegate EcodialResult ProtDeviceParamDelegate(string paramName, ref EcodialProtDeviceData protDeviceData);

    private ProtDeviceParamDelegate protDeviceParamDelegate;

    /// <summary>
    /// Called synchronously by ExecuteValidateCommand with the selected panel, or null when the
    /// selected model item is not an EcodialPanel.
    /// </summary>
    public delegate EcodialResult ValidateDelegate(EcodialPanel ep);

    private ValidateDelegate validateDelegate;

    /// <summary>
    /// The returned task is waited on through ShowCancelableProgress, so the caller blocks until it
    /// finishes or the wait is cancelled.
    /// </summary>
    public delegate Task<EcodialResult> CalculateDelegate(EcodialPanel ep);

    private CalculateDelegate calculateDelegate;

    /// <summary>
    /// DoExport passes a list holding only the selected tree item.
    /// </summary>
    public delegate Task<EcodialResult> ExportDelegate(ExportType et,List<ECalcNetworkItemVM> panelVMs,string path);

    private ExportDelegate exportDelegate;

    /// <summary>
    /// Also handed to the project properties view model, so both apply project updates through the
    /// same function.
    /// </summary>
    private Func<List<IECalcPropertyHostVM>, List<ECalcResultItemVM>> updateProjectFunc;

    /// <summary>
    /// A source that has been cancelled stays cancelled, so ShowCancelableProgress replaces it
    /// after a cancelled wait; the CancellationToken property always reads the current one.
    /// </summary>
    private CancellationTokenSource cancelTokenSource;

    /// <summary>
    /// Filled by the Messenger registration made in Init, and null before Init runs. It is cleared
    /// before each operation that may raise messages, so each check sees only that operation's
    /// messages.
    /// </summary>
    private List<PendingDataOverrideMessage> pendingMessages;

    /// <summary>
    /// True when property values differ from the model; it is recomputed by CheckPendingChanges and
    /// set directly by calculate, validate and update.
    /// </summary>
    private bool changesPending;

    public ECalcWindowVM(ValidateDelegate validateDelegate, CalculateDelegate calculateDelegate,
      ExportDelegate exportDelegate,
      ProtDeviceParamDelegate protDeviceParamDelegate,
      Func<List<IECalcPropertyHostVM>, List<ECalcResultItemVM>> updateProjectFunc)
    {
      cancelTokenSource = new CancellationTokenSource();
      ProjectProperties = new ECalcProjectPropWindowVM(updateProjectFunc);
      ProgressPopup = new CRevProgressMsgBoxVM(1d, 1d);
      ActiveGroup = 0;
      changesPending = false;
      this.protDeviceParamDelegate = protDeviceParamDelegate;
      this.validateDelegate = validateDelegate;
      this.calculateDelegate = calculateDelegate;
      this.exportDelegate = exportDelegate;
      this.updateProjectFunc = updateProjectFunc;
      SelectProductCommand = new RelayCommand(p => this.ExecuteSelectProductCommand(),p=>this.CanExecuteSelectProductCommand());
      // Removes a result tab from the container when it reports itself inactive.
      Results = new CRevSimpleItemContainerVM(new List<SimpleItemVM>(), si =>
      {
        if (!si.IsActive)
        {
          Results.RemoveItem(si);
        }
      });
      // Only the Network panel gets the extra flag, true when calculation runs on the Ecodial
      // server. Each panel's enabled check gets the same command id as its click handler.
      ToolPanels = new ListCollectionView(new List<ECalcWindowToolPanelVM>
      {
        new ECalcWindowToolPanelVM(ToolPanelType.Project) {ButtonClicked = ExecuteProjectCommnd, IsButtonEnabled = IsProjectCommandsEnabled},
        new ECalcWindowToolPanelVM(ToolPanelType.Network,EcodialParameterManager.Instance.CalculationMethod == CalculationMethod.EcodialServer) { ButtonClicked = ExecuteNetworkCommnd, IsButtonEnabled = IsNetworkCommandsEnabled},
        new ECalcWindowToolPanelVM(ToolPanelType.Export){ButtonClicked = ExecuteExportCommnd, IsButtonEnabled = IsExportCommandsEnabled}
      });
    }

    public TreeVM NetworkTree
    {
      get { return PropertyValue(() => NetworkTree); }
      set { SetPropertyValue(() => NetworkTree, value); }
    }

    public ECalcProjectPropWindowVM ProjectProperties
    {
      get { return PropertyValue(() => ProjectProperties); }
      private set { SetPropertyValue(() => ProjectProperties, value); }
    }

    public CRevProgressMsgBoxVM ProgressPopup
    {
      get { return PropertyValue(() => ProgressPopup); }
      private set { SetPropertyValue(() => ProgressPopup, value); }
    }

    public ListCollectionView PropertyGroups
    {
      get { return PropertyValue(() => PropertyGroups); }
      set
      {
        SetPropertyValue(() => PropertyGroups, value);
      }
    }

    /// <summary>
    /// Changing the tab commits any edit or new row still open in the group that PropertyGroups
    /// reports as current at that moment, so typed values are not lost.
    /// </summary>
    public int ActiveGroup
    {
      get { return PropertyValue(() => ActiveGroup); }
      set
      {
        int old = ActiveGroup;
        SetPropertyValue(() => ActiveGroup, value);
        if (old != value)
        {
          if (PropertyGroups.CurrentItem is ECalcPropertyGroupVM grp)
          {
            if (grp.Properties?.IsEditingItem ?? false)
            {
              grp.Properties.CommitEdit();
            }
            if (grp.Properties?.IsAddingNew ?? false)
            {
              grp.Properties.CommitNew();
            }
          }
        }
      }
    }

    public CRevSimpleItemContainerVM Results
    {
      get { return PropertyValue(() => Results); }
      set { SetPropertyValue(() => Results, value); }
    }

    public ListCollectionView ToolPanels
    {
      get { return PropertyValue(() => ToolPanels); }
      set { SetPropertyValue(() => ToolPanels, value); }
    }

    public bool ResultsPinned
    {
      get { return PropertyValue(() => ResultsPinned); }
      set { SetPropertyValue(() => ResultsPinned, value); }
    }

    public bool OpenFileDialog
    {
      get { return PropertyValue(() => OpenFileDialog); }
      set { SetPropertyValue(() => OpenFileDialog, value); }
    }

    public bool OpenFileCancelled
    {
      get { return PropertyValue(() => OpenFileCancelled); }
      set { SetPropertyValue(() => OpenFileCancelled, value); }
    }

    public string OpenFileResult
    {
      get { return PropertyValue(() => OpenFileResult); }
      set { SetPropertyValue(() => OpenFileResult, value); }
    }

    public string OpenFileFilter
    {
      get { return PropertyValue(() => OpenFileFilter); }
      set { SetPropertyValue(() => OpenFileFilter, value); }
    }

    public bool ConfirmPending
    {
      get { return PropertyValue(() => ConfirmPending); }
      set { SetPropertyValue(() => ConfirmPending, value); }
    }

    public bool ConfirmCancel
    {
      get { return PropertyValue(() => ConfirmCancel); }
      set { SetPropertyValue(() => ConfirmCancel, value); }
    }

    public bool WarnWorkShared
    {
      get { return PropertyValue(() => WarnWorkShared); }
      set { SetPropertyValue(() => WarnWorkShared, value); }
    }

    public MessageBoxResult ConfirmResult
    {
      get { return PropertyValue(() => ConfirmResult); }
      set { SetPropertyValue(() => ConfirmResult, value); }
    }

    /// <summary>
    /// Read on each access, so it follows the source swapped in by ShowCancelableProgress.
    /// </summary>
    public CancellationToken CancellationToken => cancelTokenSource.Token;

    public RelayCommand SelectProductCommand { get; set; }

    public ECalcSelectProtDeviceWindowVM SelectProduct
    {
      get { return PropertyValue(() => SelectProduct); }
      private set { SetPropertyValue(() => SelectProduct, value); }
    }

    /// <summary>
    /// Confirmation before hiding the UI (i.e. Click OK)
    /// </summary>
    /// <returns>whether the UI can be hidden</returns>
    public virtual bool ConfirmOnOK()
    {
      return true;
    }

    /// <summary>
    /// Confirmation before hiding the UI.
    /// </summary>
    /// <returns>whether the UI can be hidden</returns>
    public virtual bool ConfirmOnCancel()
    {
      // With nothing pending the window closes at once; otherwise the view is asked to confirm,
      // and only a Yes answer lets it close.
      if (!changesPending)
      {
        return true;
      }

      ConfirmPending = true;
      ConfirmPending = false;
      return ConfirmResult == MessageBoxResult.Yes;
    }

    /// <summary>
    /// Must run before the window loads, because OnWindowLoaded walks NetworkTree.Items.
    /// </summary>
    public void Init(List<EcodialPanel> mainPanels, EcodialParameterGroup projectParams, IProgressStepper progress)
    {
      NetworkTree = new TreeVM();
      NetworkTree.ItemSelected += OnItemSelected;

      pendingMessages = new List<PendingDataOverrideMessage>();
      List<ECalcResultItemVM> initializationResults = new List<ECalcResultItemVM>();
      // Catches override messages raised while each panel item is built in the loop below.
      Messenger.Default.Register<PendingDataOverrideMessage>(this, msg => pendingMessages.Add(msg));
      foreach (EcodialPanel panel in mainPanels)
      {
        // Cleared per panel so one panel's overrides are never applied to another.
        pendingMessages.Clear();
        ECalcNetworkItemVM nivm = new ECalcNetworkItemVM(NetworkTree, null, panel.Name, panel);
        
        // Plain data overrides are applied before installation-method updates. A message holding
        // both kinds of relationship lands in both lists. In the second pass, a value already
        // applied in the first pass matches the current value and is skipped.
        initializationResults.AddRange(CheckPendingDataOverrides(
          nivm,
          pendingMessages.Where(msg => msg.SourceParameter.Relationships.Any(rel=>!rel.IsInstallationMethodUpdate)).ToList(),
          true));
        initializationResults.AddRange(CheckPendingDataOverrides(
          nivm, 
          pendingMessages.Where(msg => msg.SourceParameter.Relationships.Any(rel=>rel.IsInstallationMethodUpdate)).ToList(),
          true));
        NetworkTree.Items.Add(nivm);
        progress?.Step();
      }

      // Initialization results are shown only if some property value actually ended up changed.
      CheckPendingChanges();
      if (initializationResults.Any() && changesPending)
      {
        AddNewResult(CRevString.localStr(60964, "Initialization"), initializationResults);
      }

      if (NetworkTree.Items.Count > 0)
      {
        NetworkTree.Items.Sort();
        NetworkTree.ExpandAllCmd.Execute(null);
        NetworkTree.Items[0].IsSelected = true;
      }
      // The view is created after sorting, so it shows the sorted order.
      NetworkTree.ItemsView = new ListCollectionView(NetworkTree.Items);

      CreateProjectParameters(projectParams);
    }

    public override void OnWindowLoaded()
    {
      base.OnWindowLoaded();
      // A close message from a tab outside Results is ignored. For CloseMode.Delete the sending
      // tab is passed to RemoveAll; any other mode passes null.
      Messenger.Default.Register<GenericMessage<CloseMode>>(this, msg =>
      {
        if (!Results.Items.Contains(msg.Sender)) { return; }
        SimpleItemVM delItem = msg.Content == CloseMode.Delete ? msg.Sender as SimpleItemVM : null;
        Results.RemoveAll(delItem);
      });
      Messenger.Default.Register<GenericMessage<ECalcResultItemVM>>(this, AddIssuesSelected);
      // Any stops at the first panel with a locked element. Inside a panel the flag skips further
      // permission checks once one element fails.
      bool anyLocked = NetworkTree.Items.Cast<ECalcNetworkItemVM>().Any(panel =>
      {
        bool locked = false;
        panel.ApplyToNetworkTree(vm =>
        {
          if (!locked && !ElementBase.PermissionToEditElement(vm.ModelItem.ApiElement.Document, vm.ModelItem.ApiElement.Id))
          {
            locked = true;
          }
        });
        return locked;
      });
      if (anyLocked)
      {
        WarnWorkShared = true;
        WarnWorkShared = false;
      }
    }

    /// <summary>
    /// Announces that result items are no longer in use, then drops every Messenger registration
    /// this window made.
    /// </summary>
    public override void OnWindowClosed(bool result)
    {
      base.OnWindowClosed(result);
      Messenger.Default.Send(new InUseStateMessage<ECalcResultItemVM>(this, false));
      Messenger.Default.UnRegister<ECalcResultItemVM>();
      Messenger.Default.UnRegister(this);
    }

    public virtual void Dispose()
    {
      CleanPropertyGroups();
    }

    /// <summary>
    /// Turns override messages into parameter values for one network item. For each message and
    /// each relationship, the target is the parameter in the message's group with the same name and
    /// the same component type, where a missing type counts as Undefined. A data override fills
    /// only a defaulted target, but an installation-method update may overwrite any target. A value
    /// is recorded only when it is non-null and differs from the current value, and each recorded
    /// value adds an information result. When updateValues is false, the results are still built
    /// but nothing is applied.
    /// </summary>
    private static List<ECalcResultItemVM> CheckPendingDataOverrides(ECalcNetworkItemVM nivm, List<PendingDataOverrideMessage> pendingMessages, bool updateValues)
    {
      List<ECalcResultItemVM> results = new List<ECalcResultItemVM>();
      // Keyed by element id value, holding the updates collected per element during this call.
      Dictionary<long,EcodialResultParameters> parameterUpdates = new Dictionary<long, EcodialResultParameters>();
      pendingMessages.ForEach(msg =>
      {
        foreach (EcodialParameterRelationship rel in msg.SourceParameter.Relationships)
        {
          ComponentTypeId sourceCt = msg.SourceParameter.ComponentType.HasValue
            ? msg.SourceParameter.ComponentType.Value.Id
            : ComponentTypeId.Undefined;
          EcodialParameter targetParam =
            msg.ParameterGroup.Parameters.FirstOrDefault(p =>
            {
              ComponentTypeId ct = p.ComponentType.HasValue ? p.ComponentType.Value.Id : ComponentTypeId.Undefined;
              return sourceCt == ct && string.Equals(p.Name,rel.TargetParameter,StringComparison.Ordinal);
            });
          // Example: a user-edited (not defaulted) target is left alone by a data override but
          // still changed by an installation-method update.
          if (targetParam != null && (targetParam.IsDefaulted || rel.IsInstallationMethodUpdate))
          {
            Autodesk.Revit.DB.Element elem = msg.NetworkItemVm.ParametricModel.ApiElement;
            ElementId elemId = elem.Id;
            EcodialResultParameters parameters = null;
            // The first value collected for a parameter name on an element wins. A later message
            // targeting the same name on that element in this call is skipped. The match is by
            // name only, not by group or component type.
            if (parameterUpdates.TryGetValue(elemId.GetValue(), out parameters))
            {
              Tuple<EcodialParameterGroupId, ComponentTypeId, string, string> parameter =
                parameters.Parameters.Find(p => p.Item3.Equals(targetParam.Name, StringComparison.Ordinal));
              if (parameter!=null)
              {
                //If parameter already given updated parameters in same operation, skip to next parameter
                continue;
              }
            }
            string value = null;
            if(rel.IsDataOverride)
            {
              value = msg.SourceParameter.RelatedValue(msg.SourceValueIdentifier, rel.TargetParameter);
            }
            else if (rel.IsInstallationMethodUpdate)
            {
              // The installation method number is recomputed only when the change comes from the
              // live conductor type parameter.
              if (targetParam.Name.Equals("InstallationMethodNumber", StringComparison.Ordinal) &&
                  !msg.SourceParameter.Name.Equals("LiveConductorType", StringComparison.Ordinal))
              {
                continue;
              }

              value = msg.NetworkItemVm.UpdateInstallationMethodParameter(targetParam.Name);
            }
            if (value != null && !string.Equals(targetParam.Value,value,StringComparison.Ordinal))
            {
              string elementName = EcodialNetworkComponent.ConstructComponentName(msg.NetworkItemVm.ModelItem,
                msg.SourceParameter.GroupId,sourceCt);
              string resultMessage = $"{targetParam.UIName} {CRevString.localStr(60966, "property initialized")}";
              EcodialResultMessage res = new EcodialResultMessage(elem.Document,
                EcodialResultCriticality.Information, elementName, elemId, msg.SourceParameter.GroupId, resultMessage);
              results.Add(new ECalcResultItemVM(res));
              if (!parameterUpdates.ContainsKey(elemId.GetValue()))
              {
                parameterUpdates.Add(elemId.GetValue(), new EcodialResultParameters(elemId));
              }
              parameters = parameterUpdates[elemId.GetValue()];
              parameters.Add(msg.ParameterGroup.GroupId,sourceCt,targetParam.Name,value);
            }
          }
        }
      });
      
      // All collected updates go to nivm in one call.
      if (updateValues)
      {
        nivm.UpdateParameters(parameterUpdates.Values.ToList(), false);
      }
      return results;
    }

    private void OnItemSelected(object sender, TreeItemVMEventArgs args)
    {
      // Selections that are not network items leave the current groups in place.
      if (!(args.Item is ECalcNetworkItemVM nivm))
      {
        return;
      }
      // -1 means no group is open, so no group in the new list matches it.
      long currentGroup = -1;
      if (PropertyGroups?.CurrentItem is ECalcPropertyGroupVM grp)
      {
        currentGroup = grp.Id;
      }
      List<ECalcPropertyGroupVM> groups = CreatePropertyGroups(nivm);
      InitPropertyGroups(groups,currentGroup);
    }

    private void InitPropertyGroups(List<ECalcPropertyGroupVM> propertyGroupList, long currentGroupId)
    {
      // The old groups are disposed before they are replaced, because the new list takes their
      // place.
      CleanPropertyGroups();
      PropertyGroups = new ListCollectionView(propertyGroupList);
      // Falls back to the first tab, then moves to the tab with the same group id if the new item
      // has one. Example: the previous group id is 3 and sits at index 2 in the new list, so
      // ActiveGroup becomes 2.
      ActiveGroup = 0;

      List<int> groupIndexes = PropertyGroups
        .Cast<ECalcPropertyGroupVM>()
        .Where(grp => grp.Id == currentGroupId)
        .Select(grp => PropertyGroups.IndexOf(grp))
        .ToList();
      if (groupIndexes.Any())
      {
        //Restore the selection if possible
        ActiveGroup = groupIndexes.First();
      }
    }

    private void CleanPropertyGroups()
    {
      if (PropertyGroups == null)
      {
        return;
      }

      // Disposes each group but leaves the view in place; InitPropertyGroups replaces it
      // afterwards.
      PropertyGroups.Cast<ECalcPropertyGroupVM>().ToList().ForEach(groupVm => { groupVm?.Dispose(); });
    }

    /// <summary>
    /// The validation messages become the tab contents. If validation returns parameters, they are
    /// applied with the flag set to true, and any override messages this raises are applied too.
    /// Their results are not added to the tab. The window is then marked as changed, which disables
    /// calculate and export until the next update.
    /// </summary>
    private void ExecuteValidateCommand()
    {
      ECalcNetworkItemVM nit = NetworkTree.SelectedItem as ECalcNetworkItemVM;
      EcodialResult res = validateDelegate(nit?.ModelItem as EcodialPanel);
      List<ECalcResultItemVM> resList = new List<ECalcResultItemVM>();
      foreach (EcodialResultMessage rm in res.Messages)
      {
        resList.Add(new ECalcResultItemVM(rm));
      }
      if (res.Parameters.Count > 0)
      {
        pendingMessages.Clear();
        nit.UpdateParameters(res.Parameters, true);
        CheckPendingDataOverrides(nit,pendingMessages,true);
        changesPending = true;
      }
      AddNewResult(CRevString.localStr(60968, "Validation"), resList);
    }

    /// <summary>
    /// Blocks while the progress popup is shown. A task that completes has its messages listed, and
    /// its parameters are applied only on success. changesPending is set even when the result is
    /// not a success. A task that is cancelled, faulted or still running after the wait was
    /// cancelled is reported as a cancelled calculation.
    /// </summary>
    private void ExecuteCalculateCommand()
    {
      ECalcNetworkItemVM nit = NetworkTree.SelectedItem as ECalcNetworkItemVM;
      ProgressPopup.Message = CRevString.localStr(60947, "Calculation ongoing...");
      
      Task<EcodialResult> calculateTask = calculateDelegate(nit?.ModelItem as EcodialPanel);
      ShowCancelableProgress(calculateTask);
      if (calculateTask.IsCompleted && !calculateTask.IsCanceled && !calculateTask.IsFaulted)
      {
        List<ECalcResultItemVM> resList = new List<ECalcResultItemVM>();
        foreach (EcodialResultMessage rm in calculateTask.Result.Messages)
        {
          resList.Add(new ECalcResultItemVM(rm));
        }
        if (calculateTask.Result.IsSuccess)
        {
          nit.UpdateParameters(calculateTask.Result.Parameters, false);
        }
        AddNewResult(CRevString.localStr(60943, "Calculate"), resList);
        changesPending = true;
      }
      else
      {
        AddNewResult(CRevString.localStr(60943, "Calculate"),
          new List<ECalcResultItemVM>
          {
            new ECalcResultItemVM(CRevString.localStr(60933, "Information"), string.Empty,
              CRevString.localStr(60948, "Calculation canceled"))
          });
      }
    }

    /// <summary>
    /// Shows the popup tied to the task and waits for it. With allowCancel, the popup's cancel
    /// button cancels the shared source, which ends the Wait with OperationCanceledException even
    /// if the task keeps running. A fault arrives as AggregateException and counts as cancelled
    /// only when the task itself is cancelled. Returns false when cancelled; callers here check the
    /// task state instead.
    /// </summary>
    private bool ShowCancelableProgress(Task t, bool allowCancel = true)
    {
      bool cancelled = false;
      if (allowCancel)
      {
        ProgressPopup.Show(t, () =>
        {
          //Cancel operation if allowed and cancel button is pressed
          cancelTokenSource.Cancel();
        });
      }
      else
      {
        ProgressPopup.Show(t, null);
      }

      try
      {
        t.Wait(CancellationToken);
        cancelled = t.IsCanceled;
      }
      catch (OperationCanceledException)
      {
        cancelled = true;
      }
      catch (AggregateException)
      {
        cancelled = t.IsCanceled;
      }

      if (cancelled)
      {
        // A fresh source stops later waits from being cancelled at once by the old token.
        cancelTokenSource.Dispose();
        cancelTokenSource = new CancellationTokenSource();
      }

      return !cancelled;
    }

    private void AddNewResult(string title, List<ECalcResultItemVM> resList)
    {
      // The number is based on the tabs currently shown, not a running total. Example: with two
      // tabs open, a new validation tab is headed "3: Validation".
      string resultHeader = string.Format("{0}: {1}", Results.ItemsView.Count + 1, title);
      ECalcResultVM erv = new ECalcResultVM(resList);
      EcalcResultsTabVM ervm = new EcalcResultsTabVM(resultHeader)
      {
        Result = erv
      };
      Results.AddItem(ervm);
    }

    private void ExecuteExportEACCommand()
    {
      // The result is cleared first so that the path check below cannot use a path left from an
      // earlier dialog.
      OpenFileFilter = "eac files (.eac)|*.eac";
      OpenFileResult = string.Empty;
      OpenFileDialog = true;
      OpenFileDialog = false;
      if (!OpenFileCancelled && !string.IsNullOrEmpty(OpenFileResult))
      {
        DoExport(ExportType.EAC, OpenFileResult, CRevString.localStr(60944, "Export EAC"));
      }
    }

    private void ExecuteExportReportCommand()
    {
      // Same dialog sequence as the EAC export, with a report file filter.
      OpenFileFilter = "doc files (.doc)|*.doc";
      OpenFileResult = string.Empty;
      OpenFileDialog = true;
      OpenFileDialog = false;
      if (!OpenFileCancelled && !string.IsNullOrEmpty(OpenFileResult))
      {
        DoExport(ExportType.Report, OpenFileResult, CRevString.localStr(60949, "Export report"));
      }
    }

    /// <summary>
    /// Exports only the selected tree item and cannot be cancelled from the popup. On success a
    /// line naming the current calculation engine is added. A tab is added only when there is at
    /// least one line to show.
    /// </summary>
    private void DoExport(ExportType et, string path, string resultHeader)
    {
      List<ECalcNetworkItemVM> panels = new List<ECalcNetworkItemVM>();
      panels.Add(NetworkTree.SelectedItem as ECalcNetworkItemVM);
      ProgressPopup.Message = CRevString.localStr(60960, "Exporting...");
      Task<EcodialResult> exportTask = exportDelegate(et, panels, path);
      ShowCancelableProgress(exportTask, false);
      if (exportTask.IsCompleted && !exportTask.IsCanceled && !exportTask.IsFaulted)
      {
        List<ECalcResultItemVM> resList = exportTask.Result.Messages
          .Select(res => new ECalcResultItemVM(res)).ToList();
        if (exportTask.Result.IsSuccess)
        {
          resList.Add(
            new ECalcResultItemVM(
              CRevString.localStr(60933, "Information"), string.Empty,
              CRevString.localStr(60934, "Export completed using standard") + ": " +
              EcodialParameterManager.Instance.CurrentCalculationEngine.UIName));
        }
        if (resList?.Count > 0)
        {
          AddNewResult(resultHeader, resList);
        }
      }
      else
      {
        AddNewResult(CRevString.localStr(60958, "Export"),
          new List<ECalcResultItemVM>
          {
            new ECalcResultItemVM(CRevString.localStr(60933, "Information"), string.Empty,
              CRevString.localStr(60956, "Export canceled"))
          });
      }
    }

    /// <summary>
    /// Sends every root network item to the update function, then refreshes their properties from
    /// the model. changesPending is cleared whatever the result.
    /// </summary>
    private void ExecuteUpdateProjectCommand()
    {
      List<ECalcNetworkItemVM> networkElems = NetworkTree.Items.Cast<ECalcNetworkItemVM>().ToList();
      List<ECalcResultItemVM> res = updateProjectFunc(networkElems.Cast<IECalcPropertyHostVM>().ToList());
      networkElems.ForEach(p =>
      {
        p.RefreshProperties();
      });
      if (res?.Count > 0)
      {
        AddNewResult(CRevString.localStr(60946, "Update"), res);
      }
      changesPending = false;
    }

    /// <summary>
    /// After a Yes, each root item is reset. Override messages raised by the reset are checked with
    /// updateValues false, so nothing is applied and the results are dropped. changesPending is not
    /// cleared here; CanExecuteUpdateCommand recomputes it when it is next called.
    /// </summary>
    private void ExecuteCancelCommand()
    {
      ConfirmCancel = true;
      ConfirmCancel = false;
      if (ConfirmResult == MessageBoxResult.Yes)
      {
        List<ECalcNetworkItemVM> networkElems = NetworkTree.Items.Cast<ECalcNetworkItemVM>().ToList();
        networkElems.ForEach(p =>
        {
          pendingMessages.Clear();
          p.ResetProperties();
          CheckPendingDataOverrides(p, pendingMessages, false);
        });
      }
    }

    private void ExecuteProjectPropertiesCommand()
    {
      ProjectProperties.IsOpen = true;
    }

    /// <summary>
    /// Needs the window in use, no unsaved changes, and a selection at tree root level. With no
    /// selection the null chain gives null, so this also returns true.
    /// </summary>
    private bool CanExecuteCalculation()
    {
      if (!InUse)
      {
        return false;
      }

      if (changesPending)
      {
        return false;
      }

      if (NetworkTree?.SelectedItem?.Parent == null)
      {
        return true;
      }
      return false;
    }

    private bool CanExecuteUpdateCommand()
    {
      if (!InUse)
      {
        return false;
      }

      // Checking whether the command is enabled refreshes changesPending as a side effect.
      CheckPendingChanges();
      return changesPending;
    }

    /// <summary>
    /// Ids 1 to 3 come from the Project tool panel; any other id does nothing.
    /// </summary>
    private void ExecuteProjectCommnd(int cmd)
    {
      switch (cmd)
      {
        case 1:
          ExecuteUpdateProjectCommand();
          break;
        case 2:
          ExecuteCancelCommand();
          break;
        case 3:
          ExecuteProjectPropertiesCommand();
          break;
      }
    }

    /// <summary>
    /// Ids 4 and 5 come from the Network tool panel.
    /// </summary>
    private void ExecuteNetworkCommnd(int cmd)
    {
      switch (cmd)
      {
        case 4:
          ExecuteCalculateCommand();
          break;
        case 5:
          ExecuteValidateCommand();
          break;
      }
    }

    /// <summary>
    /// Ids 6 and 7 come from the Export tool panel.
    /// </summary>
    private void ExecuteExportCommnd(int cmd)
    {
      switch (cmd)
      {
        case 6:
          ExecuteExportEACCommand();
          break;
        case 7:
          ExecuteExportReportCommand();
          break;
      }
    }

    private bool IsProjectCommandsEnabled(int cmd)
    {
      // Update and cancel need pending changes, while project properties (id 3) is always enabled.
      if (cmd == 1 || cmd == 2)
      {
        return CanExecuteUpdateCommand();
      }

      return true;
    }

    private bool IsNetworkCommandsEnabled(int cmd)
    {
      return CanExecuteCalculation();
    }

    private bool IsExportCommandsEnabled(int cmd)
    {
      return CanExecuteCalculation();
    }

    /// <summary>
    /// Sets changesPending if any property item in any node of any root panel's tree reports a
    /// changed value. The early returns stop checking once one is found.
    /// </summary>
    private void CheckPendingChanges()
    {
       changesPending = false;

      NetworkTree.Items.ForEach(item =>
      {
        if (changesPending)
        {
          return;
        }
        (item as ECalcNetworkItemVM)?.ApplyToNetworkTree(pnl =>
        {
          if (changesPending) { return; }
          IEnumerable<ECalcPropertyItemVM> modifiedProps = pnl.PropertyItems.Where(prop =>
          {
            return prop.HasValueChanged;
          });
          changesPending |= modifiedProps.Any();
        });
      });
    }

    private void RefreshTreeItem(ECalcNetworkItemVM itemVM)
    {
      // Items below the root are not in Items, so IndexOf gives -1 and nothing happens.
      int index = NetworkTree.Items.IndexOf(itemVM);
      if (index != -1)
      {
        NetworkTree.Items[index] = itemVM;
        NetworkTree.RefreshAll();
      }
    }

    private List<ECalcPropertyGroupVM> CreatePropertyGroups(ECalcNetworkItemVM networkElem)
    {
      List<ECalcPropertyGroupVM> list = new List<ECalcPropertyGroupVM>();
      // Builds one tab per parameter group of the item, and each tab is given the item's full
      // property list.
      foreach (EcodialParameterGroup grp in networkElem.ModelItem.ParameterGroups)
      {
        ECalcPropertyGroupVM groupVm = CreatePropertyGroup(networkElem,grp);
        list.Add(groupVm);
      }
      return list;
    }

    private ECalcPropertyGroupVM CreatePropertyGroup(ECalcNetworkItemVM networkElem, EcodialParameterGroup group)
    {
      ECalcPropertyGroupVM groupVm = new ECalcPropertyGroupVM(networkElem, group.Name, (int)group.GroupId);
      groupVm.InitPropertyView(networkElem.PropertyItems);
      return groupVm;
    }

    private void CreateProjectParameters(EcodialParameterGroup projectParams)
    {
      List<ECalcPropertyItemVM> list = new List<ECalcPropertyItemVM>();
      foreach (EcodialParameter parameter in projectParams.Parameters)
      {
        // Each project parameter becomes one property item tagged with the project group id.
        ECalcPropertyItemVM item = ECalcPropertyItemVM.Create(parameter, (int)projectParams.GroupId);
        list.Add(item);
      }
      ProjectProperties.InitPropertyView(list);
    }

    private bool CanExecuteSelectProductCommand()
    {
      ECalcPropertyGroupVM currentSource = PropertyGroups?.CurrentItem as ECalcPropertyGroupVM;
      if (currentSource?.CurrentComponentType() is EcodialComponentType ct)
      {
        // Product selection is offered only for circuit breaker and fuse-combination unit
        // components.
        return ct.Id == ComponentTypeId.NetCircuitBreaker || ct.Id == ComponentTypeId.NetFuseCombinationUnit;
      }
      return false;
    }

    private void ExecuteSelectProductCommand()
    {
      ECalcPropertyGroupVM currentSource = PropertyGroups.CurrentItem as ECalcPropertyGroupVM;
      SelectProduct = new ECalcSelectProtDeviceWindowVM(protDeviceParamDelegate);
      SelectProduct.Init(currentSource.Owner.ModelItem);
      SelectProduct.IsOpen = true;
      // DialogResult is read right after IsOpen is set. On OK, the selected device values are
      // written into the current tab's property items, and the tab's solution is locked.
      if (SelectProduct.DialogResult == ModalDlgResults.OK)
      {
        List<ECalcPropertyItemVM> propItemvms =
          currentSource.Properties.SourceCollection.Cast<ECalcPropertyItemVM>().ToList();
        SelectProduct.ApplyPropertyValues(ref propItemvms);
        currentSource.SolutionLocked = true;
      }
      // Cleared so the next selection builds a new dialog model.
      SelectProduct = null;
    }

    private void RemoveResultItem(GenericMessage<CloseMode> msg)
    {
      // Same removal rule as the close-message handler registered in OnWindowLoaded.
      if (!Results.Items.Contains(msg.Sender)) { return; }
      SimpleItemVM delItem = msg.Content == CloseMode.Delete ? msg.Sender as SimpleItemVM : null;
      Results.RemoveAll(delItem);
    }

    private void AddIssuesSelected(GenericMessage<ECalcResultItemVM> msg)
    {
      // Messages whose attachment has no valid element id are ignored.
      ElementId thisId = msg?.Content?.Attachment?.ElementId ?? ElementId.InvalidElementId;
      if (thisId == ElementId.InvalidElementId) { return; }
      // Tree items with an invalid element id are never matched, so they cannot be selected by
      // accident.
      TreeItemVM ec = NetworkTree.SearchItem<ECalcNetworkItemVM>(
        pi => (pi?.ModelItem?.ApiElement.Id ?? ElementId.InvalidElementId) != ElementId.InvalidElementId &&
              (pi?.ModelItem?.ApiElement.Id ?? ElementId.InvalidElementId) == thisId);
      if (ec != null)
      {
        ec.IsSelected = true;
      }

      EcodialParameterGroupId groupId = msg?.Content?.Attachment?.GroupId ?? EcodialParameterGroupId.Undefined;
      if (groupId != EcodialParameterGroupId.Undefined)
      {
        // The query is evaluated against PropertyGroups after the tree selection above. It runs
        // twice, once for Any and once for First.
        IEnumerable<int> groupIndexes = PropertyGroups
          .Cast<ECalcPropertyGroupVM>()
          .Where(grp => grp.Id == (int) groupId)
          .Select(grp => PropertyGroups.IndexOf(grp));
        if (groupIndexes.Any())
        {
          ActiveGroup = groupIndexes.First();
        }
      }
    }

    private int IndexOfGroup(ECalcPropertyGroupVM grp) => PropertyGroups.IndexOf(grp);
  }
}
