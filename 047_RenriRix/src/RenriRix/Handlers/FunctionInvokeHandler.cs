using System;

using EO.WebBrowser;

using Newtonsoft.Json;

using RenriRix.Config;

using RenriRix.Data;

using RenriRix.Data.Cloud;

using RenriRix.Enums;

using RenriRix.Extensions;

using RenriRix.Factories;

using RenriRix.Utils;

namespace RenriRix.Handlers
{
  /// <summary>
  /// DalneNex Controller function invocation handler.
  /// </summary>
  internal class FunctionInvokeHandler
  {
    #region Fields

    /// <summary>
    /// Maximum amount of datasets for showing the multi-insert flow queue view.
    /// </summary>
    private static int ShowMultiInsertViewLimit;
    #endregion Fields
    #region Properties
    /// <summary>
    /// Get or set if current utilization instance is called from <see cref="View.MultiInsertView"/>.
    /// </summary>
    public bool IsMultiInsert { get; set; }

    /// <summary>
    /// Get or set the browse info, see <see cref="DalneNexConnectionInfo"/>.
    /// </summary>
    public DalneNexConnectionInfo Info { get; set; } = null;

    /// <summary>
    /// Get or set function purpose, see <see cref="FunctionCall"/>.
    /// </summary>
    public FunctionCall Function { get; set; }

    /// <summary>
    /// Get or set the custom function invoker handler delegate.
    /// </summary>
    public CustomFunctionInvokeHandler CustomFunctionInvokerHandler { get; set; }

    /// <summary>
    /// Get if custom function invoke handler has value defined or not.
    /// </summary>
    public bool HasCustomFunctionInvokerHandler => CustomFunctionInvokerHandler != null;

    /// <summary>
    /// Get or set the user interface response data object.
    /// </summary>
    public object Data { get; set; } = null;

    /// <summary>
    /// Get or set the previous call result object.
    /// </summary>
    private BrowseResult PrevBrowseResult { get; set; } = null;

    /// <summary>
    /// Get or set the close window delegate.
    /// </summary>
    public CloseWindowDelegate CloseWindowHandler { get; set; } = null;

    /// <summary>
    /// Get or set the navigate navigate to view delegate.
    /// </summary>
    public NavigateToViewDelegate NavigateToViewHandler { get; set; } = null;

    #endregion Properties
    #region Methods

    /// <summary>
    /// Reset values to their default values.
    /// </summary>
    public void ResetValues()
    {
      Info = null;
      Data = null;
      PrevBrowseResult = null;
      Function = FunctionCall.Cancel;
      IsMultiInsert = false;
      CustomFunctionInvokerHandler = null;
    }

    /// <summary>
    /// User interface javascript instance invoke event handler.
    /// </summary>
    /// <param name="sender">Sender <see cref="object"/> of the event.</param>
    /// <param name="args">Invocation event arguments, see <see cref="JSExtInvokeArgs"/>.</param>
    public void OnFunctionInvoke(object sender, JSExtInvokeArgs args)
    {
      // The success flag becomes the default return value for the page when no case set one.
      bool success = true;
      try
      {
        ErrorHandler.LogError($"Attempting to invoke function '{args?.FunctionName}'.", ErrorLevel.INFO);
        // Data is cleared on every call so a result from an earlier call cannot leak into this
        // one.
        Function = EnumUtils.TryGetFunction(args?.FunctionName);
        Data = null;

        // A custom handler gets the first chance to handle the call; a non-null result skips the
        // built-in dispatch entirely.
        CustomFunctionInvokeResult customFunctionInvokeResult = CustomFunctionInvokerHandler?.Invoke(args?.FunctionName, args?.Arguments.Length >= 1 ? args.Arguments[0] as string : null);
        if(customFunctionInvokeResult != null)
        {
          Data = customFunctionInvokeResult.ResultData;
          args.ReturnValue = customFunctionInvokeResult.ReturnValue;
          if(customFunctionInvokeResult.CloseDialog)
            InvokeCloseWindow(ClosingActionType.CLOSE);

          // The early return still runs the finally block, so a null ReturnValue from the custom
          // handler is replaced by true.
          return;
        }

        string jsonStr;
        switch(Function)
        {
          case FunctionCall.Cancel:
            // Cancel closes the window with Data left null.
            InvokeCloseWindow(ClosingActionType.CLOSE);  // Close cancel dialog as well.
            break;

          case FunctionCall.Switch:
            if(args?.Arguments.Length >= 1 && args.Arguments[0] != null)
            {
              jsonStr = args.Arguments[0] as string;
              Data = string.IsNullOrEmpty(jsonStr) ? null : JsonConvert.DeserializeObject<OperationSwitchInfo>(SetUndefinedValuesToNull(jsonStr));
            }

            // Switch keeps the window open so the configurator stays available after the operation
            // changes.
            InvokeCloseWindow(ClosingActionType.KEEPOPEN);  // Keep configurator open.
            break;

          case FunctionCall.InsertProduct:
            HandleInsertProduct(args);
            break;

          case FunctionCall.InsertProductSet:
          case FunctionCall.SelectionToolInsertSet:
            ErrorHandler.LogError(ResourceCode.InfoInsertProduct);
            if(args?.Arguments.Length >= 1 && args.Arguments[0] != null)
            {
              jsonStr = args.Arguments[0] as string;
              Data = string.IsNullOrEmpty(jsonStr) ? null : JsonConvert.DeserializeObject<ProductDataSet>(SetUndefinedValuesToNull(jsonStr));
            }

            InvokeCloseWindow(ClosingActionType.CLOSE);  // Ensure the configurator closes.
            break;

          case FunctionCall.InsertMultipleProducts:
            ErrorHandler.LogError(ResourceCode.InfoInsertProduct);
            if(args?.Arguments.Length >= 1 && args.Arguments[0] != null)
            {
              jsonStr = args.Arguments[0] as string;
              Data = string.IsNullOrEmpty(jsonStr) ? null : JsonConvert.DeserializeObject<ProductDataSet>(SetUndefinedValuesToNull(jsonStr));
            }

            var productDataSet = Data as ProductDataSet;
            // Only sets larger than ShowMultiInsertViewLimit go to the multi-insert view; with the
            // limit at 0, any set with at least one product does.
            if(productDataSet != null && productDataSet.ProductDataCount() > ShowMultiInsertViewLimit)
            {
              // In multi-insert the window stays open for the queue view, so every product's
              // KeepOpen is forced off and missing token fields are filled from the set-level
              // values.
              IsMultiInsert = true;
              ConfigManager.Feature.ActiveFeature.Mode = FeatureMode.MultiInsert;
              bool keepOpenSet = productDataSet.ProductDataList.Exists(pd => pd.KeepOpen);
              if(keepOpenSet)
                ErrorHandler.LogError("Changing the 'KeepOpen' flag values to false.", ErrorLevel.INFO);

              foreach(ProductData pd in productDataSet.ProductDataList)
              {
                pd.DalneNexTokenSchema = pd.DalneNexTokenSchema ?? productDataSet.DalneNexTokenSchema;
                pd.DalneNexToken = pd.DalneNexToken ?? productDataSet.DalneNexToken;
                pd.KeepOpen = false;
              }

              InvokeCloseWindow(ClosingActionType.KEEPOPEN);  // Ensure configurator window remains open.
              InvokeNavigateToView(AppView.MultiInsert);
            }
            else
              InvokeCloseWindow(ClosingActionType.CLOSE);

            break;

          case FunctionCall.SelectionToolInsert:
            ErrorHandler.LogError(ResourceCode.InfoInsertProduct);
            if(args?.Arguments.Length >= 1 && args.Arguments[0] != null)
            {
              jsonStr = args.Arguments[0] as string;
              Data = string.IsNullOrEmpty(jsonStr) ? null : JsonConvert.DeserializeObject<ProductData>(SetUndefinedValuesToNull(jsonStr));
            }

            InvokeCloseWindow(ClosingActionType.CLOSE);  // Ensure the configurator closes.
            break;
          case FunctionCall.FluidPropertiesInsert:
            ErrorHandler.LogError(ResourceCode.InfoInsertProduct);
            if(args?.Arguments.Length >= 1 && args.Arguments[0] != null)
            {
              jsonStr = args.Arguments[0] as string;
              Data = string.IsNullOrEmpty(jsonStr) ? null : JsonConvert.DeserializeObject<FluidProperties>(SetUndefinedValuesToNull(jsonStr));
            }

            InvokeCloseWindow(ClosingActionType.CLOSE);  // Ensure the configurator closes.
            break;

          case FunctionCall.GetOperationData:
            // Data queries reset Function to Cancel so the call is not treated as an insert once
            // it returns.
            Function = FunctionCall.Cancel;
            if(Info?.OperationData != null)
              args.ReturnValue = Info?.OperationData is string ? Info?.OperationData : JsonConvert.SerializeObject(Info?.OperationData);

            break;

          case FunctionCall.GetDatasetInfo:
            Function = FunctionCall.Cancel;
            if(Info != null && Info.HasDatasetInfoAvailable)
            {
              // Dataset entries are created on demand so the serialized info never carries a null
              // entry list.
              if(Info.DatasetInfo.DatasetEntries == null)
                Info.DatasetInfo.InitializeDatasetEntries();

              args.ReturnValue = Info.DatasetInfo != null ? JsonConvert.SerializeObject(Info.DatasetInfo) : null;
            }

            break;

          case FunctionCall.CustomInvoke:
            ErrorHandler.LogError(ResourceCode.InfoCustomInvoke);
            if(args?.Arguments.Length >= 1 && args.Arguments[0] != null)
              Data = args.Arguments[0] as string;

            InvokeCloseWindow(ClosingActionType.CLOSE);  // Ensure the configurator closes.
            // Returns directly, but the finally block still sets the return value and logs the
            // outcome.
            return;

          case FunctionCall.Unknown:
          default:
            throw MCCExceptionFactory.CreateMCCException(ResourceCode.WarningUnknownFunction, $"Unknown function '{args?.FunctionName}'");
        }
      }
      catch(Exceptions.MCCException ex)
      {
        success = false;
        ErrorHandler.HandleError(ex, true, MessageViewMethod.DefaultForLevel);
      }
      catch(Exception ex)
      {
        success = false;
        ErrorHandler.HandleError(MCCExceptionFactory.CreateMCCException(ResourceCode.WarningFunctionHandlingFailed, ex), true, MessageViewMethod.DefaultForLevel);
      }
      finally
      {
        // A value set by a case, such as a JSON result, is kept; true or false is written only
        // when nothing was returned.
        if(args != null && args.ReturnValue == null)
          args.ReturnValue = success;

        ErrorHandler.LogError($"Function '{Function}' invoke {(success ? "was successful" : "failed")}.", ErrorLevel.INFO);
      }
    }

    /// <summary>
    /// Invoke a close window event with provided action type.
    /// </summary>
    /// <param name="type">Closing action type, see <see cref="ClosingActionType"/>.</param>
    private void InvokeCloseWindow(ClosingActionType type)
    {
      CloseWindowHandler?.Invoke(type);
    }

    /// <summary>
    /// Invoke a navigate to view event with provided view type.
    /// </summary>
    /// <param name="view">Target view type, see <see cref="AppView"/>.</param>
    private void InvokeNavigateToView(AppView view)
    {
      NavigateToViewHandler?.Invoke(view);
    }

    /// <summary>
    /// Prepare json string for deserialization.
    /// </summary>
    /// <param name="jsonStr">String of json object.</param>
    /// <returns><paramref name="jsonStr"/> unchanged.</returns>
    private string SetUndefinedValuesToNull(string jsonStr)
    {
      // The string is returned unchanged; callers pass every JSON payload through here before
      // deserializing.
      return jsonStr;
    }
    /// <summary>
    /// Handle insert product function.
    /// </summary>
    /// <param name="args">Javascript external invocation arguments.</param>
    private void HandleInsertProduct(JSExtInvokeArgs args)
    {
      ErrorHandler.LogError(ResourceCode.InfoInsertProduct);
      ProductData pd = null;
      // During a keep-open flow Data falls back to the previous browse result, so later steps can
      // continue or close that session.
      Data = Data ?? PrevBrowseResult;
      if(args.Arguments.Length >= 1 && args.Arguments[0] != null)
      {
        string jsonStr = args.Arguments[0] as string;
        pd = string.IsNullOrEmpty(jsonStr) ? null : JsonConvert.DeserializeObject<ProductData>(SetUndefinedValuesToNull(jsonStr));
      }

      // KeepOpen is validated before branching, so an unsupported request falls back to a normal
      // insert-and-close.
      ToggleKeepOpenOffIfInvalidUseCase(pd);
      if(pd != null && pd.KeepOpen)
        HandleInsertWithoutClosing(args, pd);
      else
      {
        // When a keep-open session ends with a normal insert, its metrics are sent and the feature
        // mode is reset to Normal before Data is replaced.
        if(Data is BrowseResult br)
          HandlePreviousInsertWithoutClosingMetrics(br);

        Data = pd;
        InvokeCloseWindow(ClosingActionType.CLOSE);  // Ensure the configurator closes.
      }
    }

    /// <summary>
    /// Toggle 'Insert and continue' off if user attempts to use 'keep open' flow when it's not available or supported.
    /// </summary>
    /// <param name="data">Product data.</param>
    private void ToggleKeepOpenOffIfInvalidUseCase(ProductData data)
    {
      if(data != null && data.KeepOpen)
      {
        // Both checks can turn the flag off; running the second after the first only adds another
        // log line.
        if(!ConfigManager.Runtime.IsConnect)
          ToggleKeepOpenOffAndLogChange(data);

        if(!ConfigManager.Runtime.IsBelviLixUser && !ConfigManager.SupportInsertWithoutClosingInPlainRevit)
          ToggleKeepOpenOffAndLogChange(data);
      }
    }

    /// <summary>
    /// Toggle the 'keep open' flag and log change.
    /// </summary>
    /// <param name="data">Product data.</param>
    private void ToggleKeepOpenOffAndLogChange(ProductData data)
    {
      data.KeepOpen = false;
      ErrorHandler.LogError("Changed the KeepOpen-flag to false.", ErrorLevel.INFO);
    }

    /// <summary>
    /// Handle insert without closing of user interface instance.
    /// </summary>
    /// <param name="args">Javascript external invocation arguments.</param>
    /// <param name="data">Product data.</param>
    private void HandleInsertWithoutClosing(JSExtInvokeArgs args, ProductData data)
    {
      ConfigManager.Feature.ActiveFeature.Mode = FeatureMode.KeepOpen;

      InsertResult insertResult;

      // An earlier browse result continues the same keep-open session; without one a new session
      // starts with null.
      if(Data is BrowseResult prevBrowseResult)
      {
        insertResult = InsertWithoutClosingHandler.InsertProduct(Info, data, prevBrowseResult, out BrowseResult newPrevBrowseResult);
        PrevBrowseResult = newPrevBrowseResult;
      }
      else
      {
        insertResult = InsertWithoutClosingHandler.InsertProduct(Info, data, null, out BrowseResult newPrevBrowseResult);
        PrevBrowseResult = newPrevBrowseResult;
      }

      // Data holds the latest browse result so the next insert or the closing insert can find it.
      Data = PrevBrowseResult;

      if(insertResult != null)
      {
        // A failure is shown only when it carries a friendly message; cancellation is logged as a
        // warning instead of an error.
        if(!insertResult.Success && !string.IsNullOrEmpty(insertResult.FriendlyMessage))
        {
          var message = insertResult.FriendlyMessage ?? ResourceHandler.GetTextResource(ResourceCode.ErrorInsertToDatasetFailed);
          var developerMessage = insertResult.DeveloperMessage ?? ResourceHandler.GetTextResourceLog(ResourceCode.ErrorInsertToDatasetFailed);
          var logLevel = insertResult.WasCancelledByUser ? ErrorLevel.WARNING : ErrorLevel.ERROR;
          ErrorHandler.HandleError(ResourceCode.ErrorInsertToDatasetFailed.GetErrorCode(), message, developerMessage, logLevel, false, MessageViewMethod.ForceInfoBar);
        }

        // The serialized insert result becomes the page's return value, so the finally block does
        // not overwrite it with true.
        args.ReturnValue = JsonConvert.SerializeObject(insertResult);
      }
    }

    /// <summary>
    /// Handle previous insert without closing metrics sending.
    /// </summary>
    /// <param name="result">Browse result.</param>
    private void HandlePreviousInsertWithoutClosingMetrics(BrowseResult result)
    {
      MetricsHandler.SendFeatureMetric(NewFeatureMetricArgsFactory.CreateBase(result, true));
      ConfigManager.Feature.ActiveFeature.Mode = FeatureMode.Normal;
    }

    #endregion Methods
  }
}
