/*
 * Six Revit external commands that each place or integrate supports and hangers by handing the
 * work to a dedicated command object. Every Execute follows the same path. PluginInit.Init
 * prepares shared state, then the command object's execute runs. Install telemetry is sent only
 * when execute reports success, and SHTelemetrySettings.CurrentCommandName is reset to NoCommand
 * afterwards. License and inactive-view exceptions end with Succeeded, sometimes after a dialog.
 * Any other exception copies its text into message and returns Failed. AutoIntegratedSH alone
 * wraps its work in a TransactionGroup, so the whole run is either merged into one undo step or
 * rolled back.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;
using ZalveZo;
using AldaZa;
using BrabeRex;
using Result = Autodesk.Revit.UI.Result;
using System.Resources;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// Manual mode means Revit opens no transaction around Execute, so any change to the model has
    /// to happen inside transactions started by the code this command calls.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class InstallSH : IExternalCommand
    {

        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            // Fetched before the try so that each catch block can read localized dialog text from
            // it.
            ResourceManager strResManager = SHCommonSettings.SHResourceManager;
            try
            {
                // Init runs before any command object exists. A false result is turned into a
                // plain Exception, which lands in the last catch and returns Failed with its text.
                bool initSuccess = PluginInit.Init(revit);
                if (!initSuccess)
                {
                    throw new Exception("S&H initialize failed");
                }

                InstallCommnonSHCommand cmd = new InstallCommnonSHCommand();
                // A false result is not treated as an error: no telemetry is sent, yet Execute
                // still returns Succeeded.
                bool isSuccessful = cmd.execute();

                if (isSuccessful)
                {
                    // The CommandId chosen here is what the follow-up command telemetry reports.
                    // TelemetryUtil itself sends nothing while the telemetry flag is 0.
                    TelemetryUtil.SendInstallSHInformation(cmd, CommandId.InstallSH);
                }

                // TelemetryUtil reads CurrentCommandName when it builds its events, so the reset
                // comes after the telemetry call and keeps this name from being attached to later
                // events.
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException e)
            {
                // For a missing generic license the exception's own text is shown, and Succeeded
                // is returned so message stays unset.
                MessageBox.Show(e.Message, strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (SHLicenseException e)
            {
                // Other license failures end with Succeeded and no dialog from this method.
                return Result.Succeeded;
            }
            catch (SHActiveViewException e)
            {
                // The inactive-view case shows a fixed localized warning rather than the exception
                // text.
                MessageBox.Show(strResManager.GetString("Warning_ModelViewNotActive"), strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                // Only this handler resets CurrentCommandName; the three handlers above leave it
                // as it was. message is how Revit receives the failure text.
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;
                message = e.Message;
                return Result.Failed;
            }
        }
    }

    /// <summary>
    /// Same flow as InstallSH, except that the command runs inside a TransactionGroup, so its model
    /// changes are either kept as one undo step or discarded together.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class AutoIntegratedSH : IExternalCommand
    {

        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {

            ResourceManager strResManager = SHCommonSettings.SHResourceManager;
            try
            {
                bool initSuccess = PluginInit.Init(revit);
                if (!initSuccess)
                {
                    throw new Exception("S&H initialize failed");
                }

                // The group is opened on the active document and titled from the
                // TRANSACTION_CreateSH resource; the using block disposes it on every path out.
                using (TransactionGroup transGroup = new TransactionGroup(revit.Application.ActiveUIDocument.Document, strResManager.GetString("TRANSACTION_CreateSH")))
                {
                    try
                    {
                        // Started before the command object is created, so every transaction the
                        // command commits afterwards belongs to this group.
                        transGroup.Start();

                        InstallAutomaticIntegratedCommand cmd = new InstallAutomaticIntegratedCommand();
                        bool isSuccessful = cmd.execute();

                        if (isSuccessful)
                        {
                            // Telemetry goes out before Assimilate, which merges the committed
                            // inner transactions into a single undo entry carrying the group's
                            // name.
                            TelemetryUtil.SendInstallSHInformation(cmd, CommandId.AutoIntegratedSH);
                            transGroup.Assimilate();
                        }
                        else
                        {
                            // A false result rolls back everything the command committed, but
                            // Execute still falls through to Succeeded.
                            transGroup.RollBack();
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception rolls the group back first and is then rethrown. Its type
                        // is unchanged, so the license and view handlers below still catch it.
                        transGroup.RollBack();
                        throw e;
                    }

                }

                // Reached after either Assimilate or RollBack.
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException e)
            {
                MessageBox.Show(e.Message, strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (SHLicenseException e)
            {
                return Result.Succeeded;
            }
            catch (SHActiveViewException e)
            {
                MessageBox.Show(strResManager.GetString("Warning_ModelViewNotActive"), strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;
                message = e.Message;
                return Result.Failed;
            }
        }
    }

    /// <summary>
    /// Single-rod hanger placement using the InstallSH flow with no transaction group; its
    /// telemetry is tagged InstallSingleRodHangerSH.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class InstallSingleRodHanger : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            ResourceManager strResManager = SHCommonSettings.SHResourceManager;
            try
            {
                bool initSuccess = PluginInit.Init(revit);
                if (!initSuccess)
                {
                    throw new Exception("S&H initialize failed");
                }

                InstallSingleRodHangerCommand cmd = new InstallSingleRodHangerCommand();
                bool isSuccessful = cmd.execute();

                if (isSuccessful)
                {
                    TelemetryUtil.SendInstallSHInformation(cmd, CommandId.InstallSingleRodHangerSH);
                }

                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException e)
            {
                MessageBox.Show(e.Message, strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (SHLicenseException e)
            {
                return Result.Succeeded;
            }
            catch (SHActiveViewException e)
            {
                MessageBox.Show(strResManager.GetString("Warning_ModelViewNotActive"), strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;
                message = e.Message;
                return Result.Failed;
            }
        }
    }

    /// <summary>
    /// Single-layer hanger placement; handling is identical to InstallSH apart from the command
    /// class and the InstallSingleLayerHangerSH id.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class InstallSingleLayerHanger : IExternalCommand
    {

        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            ResourceManager strResManager = SHCommonSettings.SHResourceManager;
            try
            {
                bool initSuccess = PluginInit.Init(revit);
                if (!initSuccess)
                {
                    throw new Exception("S&H initialize failed");
                }

                InstallSingleLayerHangerCommand cmd = new InstallSingleLayerHangerCommand();
                bool isSuccessful = cmd.execute();

                if (isSuccessful)
                {
                    TelemetryUtil.SendInstallSHInformation(cmd, CommandId.InstallSingleLayerHangerSH);
                }

                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException e)
            {
                MessageBox.Show(e.Message, strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (SHLicenseException e)
            {
                return Result.Succeeded;
            }
            catch (SHActiveViewException e)
            {
                MessageBox.Show(strResManager.GetString("Warning_ModelViewNotActive"), strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;
                message = e.Message;
                return Result.Failed;
            }
        }
    }

    /// <summary>
    /// Anchor placement through InstallAnchorSHCommand, reported under CommandId.InstallAnchorSH;
    /// the exception mapping matches the other commands.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class InstallAnchorSH : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            ResourceManager strResManager = SHCommonSettings.SHResourceManager;
            try
            {
                bool initSuccess = PluginInit.Init(revit);
                if (!initSuccess)
                {
                    throw new Exception("S&H initialize failed");
                }

                InstallAnchorSHCommand cmd = new InstallAnchorSHCommand();
                bool isSuccessful = cmd.execute();

                if (isSuccessful)
                {
                    TelemetryUtil.SendInstallSHInformation(cmd, CommandId.InstallAnchorSH);
                }

                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException e)
            {
                MessageBox.Show(e.Message, strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (SHLicenseException e)
            {
                return Result.Succeeded;
            }
            catch (SHActiveViewException e)
            {
                MessageBox.Show(strResManager.GetString("Warning_ModelViewNotActive"), strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;
                message = e.Message;
                return Result.Failed;
            }
        }
    }

    /// <summary>
    /// Transfer steel placement through InstallTransferSteelCommand. Success is reported as
    /// CommandId.InstallTransferSteel, and a false result still returns Succeeded.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class InstallTransferSteel : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {
            ResourceManager strResManager = SHCommonSettings.SHResourceManager;
            try
            {
                bool initSuccess = PluginInit.Init(revit);
                if (!initSuccess)
                {
                    throw new Exception("S&H initialize failed");
                }

                InstallTransferSteelCommand cmd = new InstallTransferSteelCommand();
                bool isSuccessful = cmd.execute();

                if (isSuccessful)
                {
                    TelemetryUtil.SendInstallSHInformation(cmd, CommandId.InstallTransferSteel);
                }

                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;

                return Result.Succeeded;
            }
            catch (SHNoGenericLicenseException e)
            {
                MessageBox.Show(e.Message, strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (SHLicenseException e)
            {
                return Result.Succeeded;
            }
            catch (SHActiveViewException e)
            {
                MessageBox.Show(strResManager.GetString("Warning_ModelViewNotActive"), strResManager.GetString("UI_WaringTitle"));
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                SHTelemetrySettings.CurrentCommandName = SHCommandName.NoCommand;
                message = e.Message;
                return Result.Failed;
            }
        }
    }
}
