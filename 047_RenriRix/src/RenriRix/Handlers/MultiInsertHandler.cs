/*
 * Runs a multi-insert of browsed products through a single shared handler. Three background jobs
 * run at once: one downloads the results, one polling loop moves each Downloaded product to
 * Finalized, and an insert loop takes Finalized products one at a time and runs an insert pass on
 * the UI dispatcher that raises InsertRequested for subscribers. The jobs coordinate through each
 * product's InsertState and VariantIDs values, and they stop on the cancel token owned by the
 * multi-insert view model. HandleMultiInsertInsert starts them, shows the window modally, then
 * reports whether every product reached Inserted.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Events;
using RenriRix.Exceptions;
using RenriRix.Extensions;
using RenriRix.ViewModels;
using MahApps.Metro.Controls.Dialogs;

namespace RenriRix.Handlers
{
  public sealed class MultiInsertHandler
  {
    /// <summary>
    /// Singleton backing field; written only inside the lock in Instance, read without it by
    /// HasInstance.
    /// </summary>
    private static MultiInsertHandler Instance_m;
    private static readonly object instanceLock = new object();

    private MainWindowView MainWindowView => WindowManager.Instance.MainWindowView;

    private MainWindowViewModel MainWindowViewModel => WindowManager.Instance.MainWindowViewModel;

    private Views.MultiInsertView MultiInsertView { get; set; }

    private MultiInsertViewModel MultiInsertViewModel { get; set; }

    public static MultiInsertHandler Instance
    {
      get
      {
        lock (instanceLock)
        {
          if (Instance_m == null)
          {
            Instance_m = new MultiInsertHandler();
            // Creation and Initialize both run under instanceLock so concurrent first calls build
            // one handler; Initialize comes after the assignment because it reads
            // Instance_m.MultiInsertView.
            Instance_m.Initialize();
          }
        }
        return Instance_m;
      }
    }

    public static bool HasInstance => Instance_m != null;

    /// <summary>
    /// Private, so the handler is reached only through Instance, whose first access builds the view
    /// and hooks the main window.
    /// </summary>
    private MultiInsertHandler() {}

    private void Initialize()
    {
      MultiInsertView = new Views.MultiInsertView();
      MultiInsertViewModel = MultiInsertView.ViewModel;
      // Registers the view under AppView.MultiInsert so the later Navigate call can show it.
      WindowManager.Instance.MainWindowViewModel.SetOrAddView(AppView.MultiInsert, Instance_m.MultiInsertView);
      // Closing the main window cancels any running multi-insert through TryCancel.
      WindowManager.Instance.MainWindowView.Closing += MainWindowViewClosing;
    }

    /// <summary>
    /// Variant state meaning a variant has not begun; WorkOnInserts searches VariantIDs for it to
    /// choose the next variant.
    /// </summary>
    private readonly InsertState VariantsStartState = InsertState.NotStarted;
    private readonly int HoldDownloadsWhenLeadingInsertsByCount = 4;
    /// <summary>
    /// Both IsMoreInsertWorkIsRequired and WorkOnInserts lock this, so the work check and starting
    /// the next insert pass never interleave.
    /// </summary>
    private readonly object WorkOnInsertsLock = new object();

    /// <summary>
    /// Returns false at once for a null connection or a result without product data; otherwise
    /// errors, including cancellation, go to ErrorHandler instead of being thrown, and the result
    /// is computed after the dialog closes.
    /// </summary>
    public bool HandleMultiInsertInsert(DalneNexConnectionInfo connectionInfo, BrowseResult browseResult)
    {
      if (browseResult == null || !browseResult.HasProductDatas) return false;
      if (connectionInfo == null) return false;
      try
      {
        CancellationToken cancelToken = StartHandleMultiInsertDownloadAndDataFinalizationTasks(connectionInfo, browseResult);
        if (_InsertRequested is null) throw new NullReferenceException("InsertRequested cannot be null!");
        // Not awaited: ManageInsertWork returns at its first Task.Delay and keeps looping in the
        // background while the dialog is shown.
        Instance.ManageInsertWork(browseResult, cancelToken);
        // ShowDialog holds this call until the window is closed, so the checks below see the final
        // states.
        Instance.ShowMultiInsertViewDialog(connectionInfo, browseResult);
      }
      catch (OperationCanceledException e)
      {
        ErrorHandler.HandleError(new MCCException(
            ResourceCode.WarningInsertCancelled.GetErrorCode(),
            ResourceHandler.GetTextResourceUI(ResourceCode.InfoMultiInsertCancelled, true),
            "Multi-insert cancel handling in ProductSelectionBase.",
            ErrorLevel.WARNING,
            e
          ),
          true,
          MessageViewMethod.DefaultForLevel);
      }
      catch (Exception ex)
      {
        ErrorHandler.HandleError(ex, true, MessageViewMethod.DefaultForLevel);
      }
      browseResult.TryCheckAndMarkAsCancelledIfNeeded();
      // True only if no product is in any state but Inserted; for example Inserted, Inserted,
      // Cancelled makes Exists true, so false is returned.
      return !browseResult.ProductDataSet.ProductDataList.Exists(pd => pd.InsertState != InsertState.Inserted);
    }

    private CancellationToken StartHandleMultiInsertDownloadAndDataFinalizationTasks(DalneNexConnectionInfo connectionInfo, BrowseResult browseResult)
    {
      // Downloads start 1000 ms after this call; the returned token is the view model's, so
      // cancelling stops download, finalization and insert loops alike.
      CancellationToken cancelToken = Instance.BeginHandleResultForMultiInsert(connectionInfo, browseResult, 1000);
      // The task is started and discarded without awaiting; the loop ends when no product needs
      // finalizing or the token is cancelled.
      Instance.FinalizeDownloadedProductDataStreamsAsync(connectionInfo, browseResult, cancelToken).ConfigureAwait(false);
      return cancelToken;
    }

    private void ShowMultiInsertViewDialog(DalneNexConnectionInfo connectionInfo, BrowseResult result)
    {
      ErrorHandler.LogError("Preparing Multi-Insert dialog for use...", ErrorLevel.INFO);
      // Each row wraps the shared ProductData and copies its InsertType; the subscription below
      // lets each row follow state changes made by the background loops.
      MultiInsertViewModel.Products = result.HasProductDatas
        ? result.ProductDataSet.ProductDataList.ConvertAll(pd =>
          new MultiInsertProduct() { ProductData = pd, InsertType = pd.InsertType }
          )
        : null;
      foreach (MultiInsertProduct product in MultiInsertViewModel.Products)
      {
        product.ProductData.InsertStateChanged += product.OnInsertStateChangingHandler;
      }

      MainWindowViewModel.Navigate(AppView.MultiInsert, false);
      ErrorHandler.LogError("Opening Multi-Insert dialog.", ErrorLevel.INFO);
      MainWindowView.ShowDialog();
    }

    private CancellationToken BeginHandleResultForMultiInsert(DalneNexConnectionInfo connectionInfo, BrowseResult result, int startDelay)
    {
      CancellationToken token = MultiInsertViewModel.CancelToken;
      // Task.Run gets the same token, so a token cancelled before the task starts means the
      // handling never runs.
      Task.Run(() => HandleResultForMultiInsertAsync(connectionInfo, result, startDelay, token), token);
      return token;
    }

    private async Task FinalizeDownloadedProductDataStreamsAsync(DalneNexConnectionInfo connectionInfo, BrowseResult result, CancellationToken cancelToken)
    {
      await Task.Run(() =>
      {
        ProductData productData = null;
        // Each pass first finalizes the product found on the previous pass, then looks for the
        // next Downloaded one, so a product is found on one pass and finalized on the next; if the
        // state change throws, that product becomes DownloadFailed and the loop goes on.
        do
        {
          try
          {
            if (productData != null && !cancelToken.IsCancellationRequested)
            {
              productData.InsertState = InsertState.Finalized;
            }
          }
          catch (Exception ex)
          {
            productData.InsertState = InsertState.DownloadFailed;
            ErrorHandler.LogError("Data finalization failed! " + ex, ErrorLevel.ERROR);
          }
          // First match in list order, so products are finalized in the order they appear.
          productData = result.ProductDataSet.ProductDataList.FirstOrDefault(p => p.InsertState == InsertState.Downloaded);
          if (productData == null && !cancelToken.IsCancellationRequested)
          {
            // Joining the current thread with a timeout just blocks this pool thread for 100 ms
            // when nothing is Downloaded yet.
            Thread.CurrentThread.Join(100);
          }
          // Cancellation exits before the pending product is finalized, so that product stays
          // Downloaded.
          if (cancelToken.IsCancellationRequested) break;
          // Loop until all inserts are finalized.
        } while (result.ProductDataSet.ProductDataList.Exists(pd => pd.InsertState.NeedsToBeFinalized()));
      }, cancelToken);
    }

    private async Task HandleResultForMultiInsertAsync(DalneNexConnectionInfo connectionInfo, BrowseResult result, int startDelay, CancellationToken cancelToken)
    {
      // Waits startDelay ms (1000 from the caller); cancellation during this wait ends the task
      // before the handling below starts.
      await Task.Delay(startDelay, cancelToken);
      await HandleResultForMultiInsertAsync(connectionInfo, result, cancelToken);
    }

    private async Task HandleResultForMultiInsertAsync(DalneNexConnectionInfo connectionInfo, BrowseResult result, CancellationToken cancelToken)
    {
      try
      {
        // Cancellation becomes a download-cancelled mark; any other exception marks downloads
        // failed with a UI message and is rethrown into the Task.Run task from
        // BeginHandleResultForMultiInsert, which nothing awaits.
        await Task.Run(() => HandleResult(connectionInfo, result, false, cancelToken));
      }
      catch (OperationCanceledException)
      {
        // Managing cancellation at MultiInsertHandler.ManageInsertWork.
        if (result != null && result.HasProductDatas) result.MarkDownloadAsCancelled(false);
      }
      catch (Exception)
      {
        if (result != null && result.HasProductDatas)
        {
          result.MarkDownloadAsFailed(true, ResourceHandler.GetTextResourceUI(ResourceCode.ErrorMultiDownloadFailed, true));
        }
        throw;
      }
    }

    private void HandleResult(DalneNexConnectionInfo connectionInfo, BrowseResult result, bool throwExceptionIfADownloadFails, CancellationToken cancelToken)
    {
      // Passes false for throwExceptionIfADownloadFails and the fixed count 4 as the last
      // argument.
      ResultHandler.HandleResult(connectionInfo,
                                 result,
                                 throwExceptionIfADownloadFails,
                                 cancelToken,
                                 HoldDownloadsWhenLeadingInsertsByCount);
    }

    /// <summary>
    /// Calls WorkOnInserts about every 400 ms (200 ms before and after) until cancelled or until no
    /// work remains; cancellation marks inserts cancelled, any other exception is logged and marks
    /// inserts failed with a friendly message only for an MCCException.
    /// </summary>
    private async Task ManageInsertWork(BrowseResult result, CancellationToken cancelToken)
    {
      try
      {
        while ((!cancelToken.IsCancellationRequested) && IsMoreInsertWorkIsRequired(result))
        {
          await Task.Delay(200, cancelToken);
          WorkOnInserts(result, cancelToken);
          await Task.Delay(200, cancelToken);
        }
      }
      catch (OperationCanceledException)
      {
        // Managing cancell in MultiInsertHandler.ManageInsertWork.
        ErrorHandler.LogError("Managing cancellation at MultiInsertHandler.ManageInsertWork.", ErrorLevel.INFO);
        if (result != null && result.HasProductDatas) result.MarkInsertAsCancelled(false);
      }
      catch (Exception ex)
      {
        ErrorHandler.LogError(ex);
        if (result != null && result.HasProductDatas) result.MarkInsertAsFailed(true, (ex as MCCException)?.FriendlyMessage);
      }
    }

    /// <summary>
    /// A product counts as done if its own state is completed, or if it has a variant map whose
    /// every state is completed; an empty variant map therefore also counts as done.
    /// </summary>
    private bool IsMoreInsertWorkIsRequired(BrowseResult result)
    {
      lock (WorkOnInsertsLock)
      {
        // There is no product in list to multi-insert.
        if (result == null || !result.HasProductDatas) return false;

        // All product inserts are completed.
        return result.ProductDataSet.ProductDataList.Exists(pd =>
        {
          // This product insert is completed already.
          if (pd.InsertState.IsCompleted()) return false;

          // All variant inserts are completed.
          if (pd.VariantIDs != null)
          {
            if (!pd.VariantIDs.Values.ToList().Exists(vis => !vis.IsCompleted())) return false;
          }
          return true;
        });
      }
    }

    /// <summary>
    /// Task of the latest insert pass; the ProductData it returns tells the next WorkOnInserts call
    /// which product to continue.
    /// </summary>
    private Task<ProductData> CurrentInsertTask { get; set; }

    /// <summary>
    /// Starts at most one pass per call, only after the previous pass finished. An unfinished
    /// product is passed again, because one pass only sets Inserting and a later pass raises
    /// InsertRequested; only a completed product lets the next Finalized product be picked.
    /// </summary>
    private void WorkOnInserts(BrowseResult result, CancellationToken cancelToken)
    {
      lock (WorkOnInsertsLock)
      {
        // There is no product in list to multi-insert.
        if (result == null || !result.HasProductDatas) return;

        // There is no running task (And all have been run before).
        if ((CurrentInsertTask is null) || CurrentInsertTask.IsCompleted || CurrentInsertTask.IsCanceled || CurrentInsertTask.IsFaulted)
        {
          ProductData productData = null;
          // Only a pass that ran to completion supplies a product to continue; a faulted or
          // cancelled pass falls through to picking a Finalized product.
          if ((CurrentInsertTask is object) && CurrentInsertTask.Status == TaskStatus.RanToCompletion)
          {
            productData = CurrentInsertTask.Result;
            if (productData is object)
            {
              if (productData.InsertState.IsCompleted()) productData = null;
              else if (productData.VariantIDs is object && productData.VariantIDs.ContainsValue(VariantsStartState))
              {
                // This happens when multi-insert is running for the second time after first multi-insert has been cancelled.
                // First multi-insert has inserted this product to the first variant in the list.
                // Then, cancelled. Now working on the second one and CurrentInsertTask points to the first variant of the previous multi-insert.
                // Need to repoint the task to the new one.
                if (string.IsNullOrEmpty(productData.VariantID) ||
                    (!productData.VariantIDs.ContainsKey(productData.VariantID)) ||
                    productData.VariantIDs[productData.VariantID] != InsertState.Inserting)

                {
                  if (productData.VariantIDs.ContainsValue(VariantsStartState))
                  {
                    // Repoints to the first variant still in the start state, e.g. VariantIDs {A:
                    // Inserted, B: NotStarted} with VariantID A ends with VariantID B.
                    string variantID = productData.VariantIDs.FirstOrDefault(kvp => kvp.Value == VariantsStartState).Key;
                    productData.VariantID = variantID;
                  }
                }
              }
            }
          }
          // Fallback when there is no product to continue: first Finalized product in list order.
          if (productData is null) productData = result.ProductDataSet.ProductDataList.FirstOrDefault(pd => pd.InsertState == InsertState.Finalized);
          // If nothing to do, exit early.
          if (productData is null) return;

          CurrentInsertTask = GetNewInsertTask(productData, cancelToken);
          // The task is created cold and started with RunSynchronously inside the dispatcher
          // action, while this lock is held.
          UiDispatcherHandler.DoActionOnUiDispatcher(() => CurrentInsertTask.RunSynchronously());
        }
      }
    }

    /// <summary>
    /// Builds a cold task for one pass. A product not yet Inserting only moves to Inserting; an
    /// Inserting product raises InsertRequested, gets its current variant marked Inserted if that
    /// variant was Inserting, and becomes Inserted when no variants remain. Any exception, the
    /// early cancel included, is logged and turns product and variant states into their cancelled
    /// forms, and the task still returns productData.
    /// </summary>
    private Task<ProductData> GetNewInsertTask(ProductData productData, CancellationToken cancelToken)
    {
      return new Task<ProductData>(() =>
      {
        try
        {
          // Exit early if the insert process cancel flag is set.
          if (cancelToken.IsCancellationRequested) throw new TaskCanceledException((productData.ProductCode ?? productData.ProductID) + " insert was cancelled before started!");

          // Start a new insert process for the products for this iteration.
          if (productData.InsertState != InsertState.Inserting)
          {
            productData.InsertState = InsertState.Inserting;
          }
          else
          {
            InvokeOnInsertRequested(productData);
            // We should use the property. Because variant inserts will not throw event or change state!
            if (productData.VariantIDs is object && productData.VariantIDs[productData.VariantID] == InsertState.Inserting)
            {
              productData.VariantIDs[productData.VariantID] = InsertState.Inserted;
            }
            if (productData.VariantsToBeInserted == 0 && productData.InsertState == InsertState.Inserting)
            {
              // If there are no variants, simply change to Inserted state.
              productData.InsertState = InsertState.Inserted;
            }
          }
        }
        catch (Exception ex)
        {
          ErrorHandler.LogError(ex);
          if (productData.VariantIDs is object)
          {
            productData.VariantIDs[productData.VariantID] = productData.VariantIDs[productData.VariantID].ToCanceledState();
          }
          productData.InsertState = productData.InsertState.ToCanceledState();
        }
        return productData;
      }, cancelToken);
    }

    private void InvokeOnInsertRequested(ProductData productData)
    {
      // With no subscribers this logs an error rather than throwing, and the caller still goes on
      // to its variant and state updates.
      if (_InsertRequested is object)
      {
        var args = new InsertRequestedEventArgs(productData);
        _InsertRequested?.Invoke(this, args);
      }
      else ErrorHandler.LogError("There are no event handlers for InsertRequested event!", ErrorLevel.ERROR);
    }

    // Event : InsertRequested
    public delegate void OnInsertRequestedHandler(object sender, InsertRequestedEventArgs args);
    private event OnInsertRequestedHandler _InsertRequested;
    /// <summary>
    /// Public add/remove over a private event, so only this class can test for subscribers and
    /// raise it.
    /// </summary>
    public event OnInsertRequestedHandler InsertRequested { add { _InsertRequested += value; } remove { _InsertRequested -= value; } }
    // End of event : InsertRequested

    private void MainWindowViewClosing(object sender, CancelEventArgs args)
    {
      // The result is ignored and args.Cancel is never set, so the window close is not blocked
      // here.
      TryCancel();
    }

    // Cancel Methods >>>

    private bool TryCancel()
    {
      // Any exception from cancelling is logged and turned into false, so the close handler never
      // sees it.
      try
      {
        Cancel();
        return true;
      }
      catch (Exception ex)
      {
        ErrorHandler.LogError(ex);
        return false;
      }
    }

    private void Cancel()
    {
      // Cancelling goes through the view model, which owns the token handed to every loop.
      MultiInsertViewModel?.Cancel();
    }

    // <<< Cancel Methods
  }
}
