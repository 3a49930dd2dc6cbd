/*
 * Wraps a batch command's run delegate with an optional log file and an environment demand
 * provider, and runs that delegate inside an initialized environment. Each public constructor
 * first chains to the private one that sets the shared fields, then stores the delegate, either as
 * given or as a wrapper around an IBatchCommand's Run. Run initializes the application, the
 * project and the operation in that order, and invokes the delegate only if all three succeed. It
 * then finishes the operation and copies the collected messages into the caller's result.
 * BatchCommandData carries the UI application and an options reference string into the delegate.
 */
using Autodesk.Revit.UI;

using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop.Utils;

using System;
using System.IO;


namespace Welvidor.BelviLix.Command.Batch
{
  public class BatchCommandContext
  {
    private Func<BatchCommandData, CRevOperationResult> runFunc;
    private IRevEnvironmentDemandProvider demProvider;


    public BatchCommandContext(Func<BatchCommandData, CRevOperationResult> runFunc, FileInfo logFile, IRevEnvironmentDemandProvider iep) : this(logFile, iep)
    {
      if (runFunc == null) { throw new ArgumentNullException(nameof(runFunc)); };
      this.runFunc = runFunc;
    }
    public BatchCommandContext(IBatchCommand ibc, FileInfo logFile, IRevEnvironmentDemandProvider iep) : this(logFile, iep)
    {
      if (ibc == null) { throw new ArgumentNullException(nameof(ibc)); }
      runFunc = (BatchCommandData cd) => { return ibc.Run(cd); };
    }

    private BatchCommandContext(FileInfo logFile, IRevEnvironmentDemandProvider iep)
    {
      LogFile  = logFile;
      demProvider = iep;
      Finished = false;
    }


    public FileInfo LogFile { get; private set; }
    public bool Finished    { get; private set; }
    public bool Run(BatchCommandData bcd, CRevOperationResult result)
    {
      // Finished is set before any initialization, so it reads true even when initialization fails
      // or an exception escapes.
      Finished = true;

      var msgHandler = new CRevSilentModeMsgHandler();
      var envMan = new CRevMCEnvironmentManager(bcd.UiApplication.ActiveUIDocument.Document, msgHandler);
      try
      {
        // The && chain short-circuits: initProject runs only after initApplication succeeds, and
        // initOperation only after both, so any false result skips the command.
        if (envMan.initApplication(demProvider)
         && envMan.initProject()
         && envMan.initOperation(demProvider))
        {
          msgHandler.append(runFunc.Invoke(bcd));
          return true;
        }
        MTrace.WriteLine(MTrace.Error, "Environment initialization failed");
        // A fallback message is added only when the failed initialization left no messages of its
        // own, so a failed run never hands back an empty result.
        if (msgHandler.getResult().Count < 1)
        {
          msgHandler.addMessage(22469, "Environment initialization failed");
        }
        return false;
      }
      finally
      {
        // The finally block runs on success, on failure and when runFunc throws, so
        // finishOperation is always called and the messages gathered so far reach result.
        envMan.finishOperation();
        result.append(msgHandler.getResult());
      }
    }
  }

  /// <summary>
  /// Revit data specific to the particular command
  /// </summary>
  public struct BatchCommandData
  {
    public UIApplication UiApplication { get; set; }
    public string OptionsReference     { get; set; }

    public BatchCommandData(UIApplication uiApp)
    {
      UiApplication    = uiApp;
      OptionsReference = string.Empty;
    }

    public bool IsEmpty
    {
      // Both conditions must hold, so data built with a non-null application is not empty even
      // when its options reference is empty.
      get { return string.IsNullOrEmpty(OptionsReference) && UiApplication == null; }
    }
  }
}
