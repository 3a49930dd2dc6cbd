/*
 * Runs batch items against a Revit document, either synchronously one after another or by queueing
 * each item as a task on an external task manager. For each item, the feature ref is resolved
 * through BatchInfoHost and wrapped in a RelayCommand. That command's delegate creates the
 * feature, gets its batch execution context and runs it, and CommandExecuter executes the command.
 * The shared failCount drives both StopOnFailure skipping and the final status: no failures gives
 * Executed, all failed gives ExecutionFailed, and anything in between gives ExecutionPartlyFailed.
 * Warnings go to the Revit journal as well as to the trace.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Communication;
using Welvidor.RevitAPI.Element;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;


namespace Welvidor.BelviLix.Command.Batch
{
  public class BatchExecutor : IDisposable
  {
    /// <summary>
    /// This counter is shared across instances, so each executor's task manager gets its own
    /// number: the first is #1, the next #2.
    /// </summary>
    private static   int refId = 1;

    private readonly Application        application;
    private readonly ExternalTaskManager taskManager;
    /// <summary>
    /// failCount is reset at the start of each Execute or ExecuteAsync call, and both the
    /// synchronous loop and the queued tasks increment it.
    /// </summary>
    private          int                 failCount;


    public BatchExecutor(Application app)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        StopOnFailure = false;
        application   = app;
        taskManager   = new ExternalTaskManager($"External task manager #{refId} for MC batch operations.");
        refId++;
      }
    }

    public bool StopOnFailure { get; set; }


    public BatchStatus Execute(Document doc, IEnumerable<BatchItem> items)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        failCount = 0;
        // Null items, items without a Command and items failing IsValid are dropped before
        // counting, so they take no part in the all-failed comparison.
        var itemList =
          items
            .Where((BatchItem bi) => {
              return bi != null && bi.Command != null && bi.IsValid(); } )
            .ToList();

        MTrace.WriteLine(MTrace.Note, $"Items left:  {itemList.Count}.");

        itemList.ForEach((BatchItem bi) => {
          // Skipped items are not counted as failures. For example, with three items and the first
          // failing, failCount stays 1, which is not equal to 3, so the result is
          // ExecutionPartlyFailed.
          if (StopOnFailure && failCount > 0)
          {
            MTrace.WriteLine(MTrace.Note, $"Skipping the {bi.Command.Title} execution as previous item failed.");
            return;
          }
          // Create command
          var magiCommand = CreateRelayCommand(doc, bi);
          // A command that cannot be resolved counts as a failure in the synchronous path.
          if (magiCommand == null)
          {
            WarningToJournal($"Unknown command: {bi.Command.Title} / { bi.Command.GlobalId.ToString() }");
            failCount++;
            return;
          }
          if (Execute(magiCommand, doc) == BatchStatus.ExecutionFailed)
          {
            MTrace.WriteLine(MTrace.Note, "Execution failed.");
            failCount++;
          }
        });
        if (failCount > 0)
        {
          MTrace.WriteLine(MTrace.Note, $"Some were failed ({failCount}), exit.");
          return failCount == itemList.Count ? BatchStatus.ExecutionFailed : BatchStatus.ExecutionPartlyFailed;
        }
        MTrace.WriteLine(MTrace.Note, "Success, exit.");
        return BatchStatus.Executed;
      }
    }

    /// <summary>
    /// The method returns Queued at once, and the final status arrives through onExecuted after the
    /// last queued task reports. If no item gets queued, onExecuted is never invoked.
    /// </summary>
    public BatchStatus ExecuteAsync(Document doc, IEnumerable<BatchItem> items, Action<BatchStatus> onExecuted = null)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        failCount        = 0;
        var queueCount   = 0;
        var itemList =
          items
            .Where((BatchItem bi) => {
              return bi != null && bi.Command != null && bi.IsValid(); })
            .ToList();
        MTrace.WriteLine(MTrace.Note, $"Items left:  {itemList.Count}.");

        itemList.ForEach((BatchItem bi) => {
          // Create command
          var magiCommand = CreateRelayCommand(doc, bi);
          if (magiCommand == null)
          {
            // Here an unresolved command is neither queued nor counted as a failure, but it still
            // counts in itemList.Count. So the all-failed status cannot be reached while any
            // command was unknown.
            WarningToJournal($"Unknown command: {bi.Command.Title} / { bi.Command.GlobalId.ToString() }");
            return;
          }
          // queueCount rises before each task is queued, and each callback lowers it, so only the
          // last reporting task computes and delivers the overall status.
          queueCount++;
          QueueExecution(magiCommand, (BatchStatus bstat) => {
            MTrace.WriteLine(MTrace.Note, $"On executed: {magiCommand.Id}.");
            // Aborted, skipped, failed and successful tasks all lower the count alike.
            if (--queueCount == 0)
            {
              MTrace.WriteLine(MTrace.Note, $"All executed: Fail count {failCount}.");
              var status = failCount > 0
                        ? (failCount == itemList.Count ? BatchStatus.ExecutionFailed : BatchStatus.ExecutionPartlyFailed)
                        : BatchStatus.Executed
                        ;
              onExecuted?.Invoke(status);
            }
          });
        });
        MTrace.WriteLine(MTrace.Note, "All done, exit.");
        return BatchStatus.Queued;
      }
    }

    /// <summary>
    /// Dispose the external task manager.
    /// </summary>
    public virtual void Dispose()
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        taskManager?.Dispose();
      }
    }

    /// <summary>
    /// Store results to Log file.
    /// </summary>
    static private void SaveResultToLog(string project, string title, CRevOperationResult opr, FileInfo filePath)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        Log logHandler  = new Log(filePath);
        // The status starts as success; all-failed takes precedence over partly failed.
        string resAsStr = CRevString.localStr( 45548, "Success");

        if (opr.allFailed)
        {
          resAsStr      = CRevString.localStr( 45550, "Failed");
        }
        else if (!opr.isOverallSuccess)
        {
          resAsStr      = CRevString.localStr( 45552, "Partly failed");
        }

        logHandler.AddLine(CRevString.localStr(45560, "Project:") + ": " + project);

        var temp        = $"{ title }: { resAsStr }";
        logHandler.AddLine(temp);
        logHandler.AddNewLine();

        // Each entry of the operation result goes on its own line, after the blank line that
        // follows the summary.
        opr.ToList().ForEach( oprs => { logHandler.AddLine( oprs.ToString() ); } );

        bool result     = logHandler.Save();

        if (!result)
        {
          MTrace.WriteLine(MTrace.Error, "Saving he log failed!");
        }
        MTrace.WriteLine(MTrace.Note, "All done, exit.");
      }
    }

    private BatchStatus Execute(RelayCommand rc, Document doc)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        if (doc == null)
        {
          throw new ArgumentNullException(nameof(doc));
        }

        if (CommandExecuter.Instance.ExecuteCommand(rc, doc) != true)
        {
          WarningToJournal($"Command ({rc.Id.ToString("G")}) execution returned false.");
          return BatchStatus.ExecutionFailed;
        }

        MTrace.WriteLine(MTrace.Note, "All done, exit.");
        return BatchStatus.Executed;
      }
    }
    
    private void QueueExecution(RelayCommand rc, Action<BatchStatus> onExecuted = null)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        taskManager.ExecuteTask( new ActionTask((uidoc) =>
        {
          // A missing UIDocument is counted as a failure and reported as Aborted.
          if (uidoc == null)
          {
            WarningToJournal("UIDocument is null, exit.");
            failCount++;
            onExecuted?.Invoke(BatchStatus.Aborted);
            return;
          }
          // This check runs when the task executes, not when it is queued, so it sees failures
          // from tasks that ran earlier.
          if (StopOnFailure && failCount > 0)
          {
            MTrace.WriteLine(MTrace.Note, $"Skipping the {rc.Id.ToString("G")} execution as previous item failed.");
            onExecuted?.Invoke(BatchStatus.ExecutionSkipped);
            return;
          }

          // The command runs against the document of the UIDocument the task receives.
          var res = CommandExecuter.Instance.ExecuteCommand(rc, uidoc.Document);
          if (res != true)
          {
            MTrace.WriteLine(MTrace.Note, "Execution status is false.");
            failCount++;
            WarningToJournal($"Command ({rc.Id.ToString("G")}) execution returned false.");
          }
          onExecuted?.Invoke(res != true ? BatchStatus.ExecutionFailed : BatchStatus.Executed);
        }));
        MTrace.WriteLine(MTrace.Note, "All done, exit.");
      }
    }

    private RelayCommand CreateRelayCommand(Document doc, BatchItem bi) 
    { 
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        var bcfr = BatchInfoHost.FeatureRefOf(bi.Command);
        // An empty GlobalId means no feature is registered for this command.
        if (Guid.Empty.Equals(bcfr.GlobalId))
        {
          WarningToJournal($"Couldn't find corresponding feature: {bi.Command.Title} / { bi.Command.GlobalId.ToString() }.");
          return null;
        }
        MTrace.WriteLine(MTrace.Note, "All done, exit.");
        return new RelayCommand(doc, CommandFunc(bcfr, bi.OptionsPath), bcfr.InternalId);
      }
    }

    private Func<Document, bool> CommandFunc(BatchCommandFeatureRef bcfr, string optionsPath)
    {
      // A new feature instance and context are created every time the command delegate is invoked.
      return new Func<Document, bool>( doc =>
      {
        MTrace.WriteLine(MTrace.Note, "Command func entered...");
        var inst = bcfr.CreateFeatureInstance();
        var runinfo = inst != null ? inst.GetBatchExecutionContext() : null;
        if (runinfo == null)
        {
          WarningToJournal( "Couldn't get the context" );
          return false;
        }
        var bcd   = new BatchCommandData( new Autodesk.Revit.UI.UIApplication(doc.Application) );
        bcd.OptionsReference = optionsPath;
        var ores  = new CRevOperationResult();
        // The outcome is taken from ores rather than from Run's return value.
        runinfo.Run(bcd, ores);
        // A log entry is written only when the context has a log file.
        if (runinfo.LogFile != null)
        {
          SaveResultToLog(
            doc.FileName(),
            CommandUtils.LocalCommandName(bcfr.InternalId, true),
            ores,
            runinfo.LogFile);
        }
        MTrace.WriteLine(MTrace.Note, "All done, exit.");
        return ores.isOverallSuccess;
      });
    }

    private void WarningToJournal(string warnMsg)
    {
      // When application is null, the warning goes only to the trace.
      application?.WriteJournalComment("BelviLix BatchExecutor (W): " + warnMsg, true);
      MTrace.WriteLine(MTrace.Warning, warnMsg);
    }
  }
}
