/*
 * Shared wrapper behind a set of Revit button commands. Each command class builds its support
 * command object and hands it to SHButton.Run with a callback. Run initialises the plug-in,
 * executes the command, passes the boolean result to the callback (mostly for telemetry) and maps
 * exceptions to Revit results. The static SHTelemetrySettings.CurrentCommandName is shared state:
 * a callback may read it, and Run resets it afterwards.
 */
using System;
using System.Resources;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AldaZa;
using BrabeRex;
using WF = System.Windows.Forms;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// What every button of this file does, as its siblings do: start the plug-in, run its 028
    /// command, send the telemetry on success, and turn the licence and view exceptions into the
    /// same messages.
    /// </summary>
    internal static class SHButton
    {
        public static Result Run(ExternalCommandData revit, ref string message, SHBaseCommand command, Action<bool> onDone)
        {
            ResourceManager rm = SHCommonSettings.SHResourceManager;
            try
            {
                // An initialisation failure is raised as a plain Exception, so it ends in the last
                // catch and returns Failed with its text as the message.
                if (!PluginInit.Init(revit))
                {
                    throw new Exception("S&H initialize failed");
                }
                // onDone runs before CurrentCommandName is reset, so a callback that reads it
                // still sees the value left after execute. The callback also runs for a false
                // result and decides for itself whether to report.
                onDone(command.execute());
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;
                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException e)
            {
                WF.MessageBox.Show(e.Message, rm.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (SHLicenseException)
            {
                // Returns without showing any message of its own.
                return Result.Succeeded;
            }
            catch (SHActiveViewException)
            {
                WF.MessageBox.Show(rm.GetString("Warning_ModelViewNotActive"), rm.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                // Only this branch fills message, which Revit shows for a Failed result.
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;
                message = e.Message;
                return Result.Failed;
            }
        }
    }

    /// <summary>
    /// Manual transaction mode means Revit opens no transaction around Execute, so any model change
    /// must happen inside the command's own transactions.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ArraySH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            // Reports CurrentCommandName as it stands when the callback runs, and only when
            // execute returned true.
            return SHButton.Run(revit, ref message, new SHArrayCommand(), ok => { if (ok) TelemetryUtil.SendModifySHInformation(SHTelemetrySettings.CurrentCommandName, CommandId.ArraySH); });
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class BatchArrangementSH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            // The command is kept in a local so the callback can pass the executed instance, with
            // its state, to the telemetry call.
            var cmd = new SHBatchArrangementCommand();
            return SHButton.Run(revit, ref message, cmd, ok => { if (ok) TelemetryUtil.SendInstallSHInformation(cmd, CommandId.BatchArrangementSH); });
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class RefreshSH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            return SHButton.Run(revit, ref message, new SHRefeshCommand(), ok => { if (ok) TelemetryUtil.SendModifySHInformation(SHCommandName.UpdateSHCommand, CommandId.RefreshSH); });
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class DetailedSH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            var cmd = new SHUpdateDetailCommand();
            // Unlike the other buttons, telemetry is sent on both outcomes, with ok passed along.
            return SHButton.Run(revit, ref message, cmd, ok => TelemetryUtil.SendDetailedSHInformation(cmd, CommandId.DetailedSH, ok));
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class BOM : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            var cmd = new SHBOMCommand();
            return SHButton.Run(revit, ref message, cmd, ok => { if (ok) TelemetryUtil.SendBOMInformation(cmd, CommandId.BOMSH); });
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class ExportDxf : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            var cmd = new SHExportDxfCommand();
            return SHButton.Run(revit, ref message, cmd, ok => { if (ok) TelemetryUtil.SendDXFExportInformation(cmd, CommandId.ExportDxfSH); });
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class ExportInstallationPoint : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            var cmd = new ExportInstallationPointCommand();
            return SHButton.Run(revit, ref message, cmd, ok => { if (ok) TelemetryUtil.SendExportInstallPointsInformation(cmd, CommandId.ExportInstallationPointSH); });
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class SHSettings : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            // No telemetry: the callback ignores the result.
            return SHButton.Run(revit, ref message, new SHSettingsCommand(), ok => { });
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class InstallAntiSeiSH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            var cmd = new InstallAntiSeiSHCommand();
            return SHButton.Run(revit, ref message, cmd, ok => { if (ok) TelemetryUtil.SendInstallSHInformation(cmd, CommandId.InstallAntiSeiSH); });
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class InstallNestedSH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            var cmd = new InstallNestedSHCommand();
            return SHButton.Run(revit, ref message, cmd, ok => { if (ok) TelemetryUtil.SendInstallSHInformation(cmd, CommandId.InstallNestedSH); });
        }
    }
}
