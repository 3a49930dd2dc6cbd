/*
 * Two Revit external commands that run single and batch S&H modification through SHModifyCommand
 * and SHModifyBatchCommand. They open no transaction of their own. Each one initializes the
 * plugin, runs its command, sends modify telemetry once execute returns without throwing, and
 * clears the current command name. Both map exceptions to results in the same way.
 */
using AldaZa;
using BrabeRex;
using System;

namespace BelviLix.Plugins.Revit.SH.Commands
{
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class ModifySH : Autodesk.Revit.UI.IExternalCommand
	{
		public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData revit, ref string message, Autodesk.Revit.DB.ElementSet elements)
		{
			System.Resources.ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
			try
			{
				if (!PluginInit.Init(revit))
				{
					throw new Exception("S&H initialize failed");
				}
				new SHModifyCommand().execute();
				// Telemetry is sent on every normal return from execute, before the command name
				// is cleared.
				TelemetryUtil.SendModifySHInformation( SHCommandName.ModifySH, CommandId.ModifySH);
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
			}
			catch (SHNoGenericLicenseException ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHLicenseException)
			{
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHActiveViewException ex)
			{
				// The exception text goes into message even though the result is Succeeded and the
				// user sees a localized warning.
				message = ex.Message;
				System.Windows.Forms.MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (Exception ex)
			{
				// This is also the path for a failed PluginInit.Init, whose thrown text becomes
				// message with Result.Failed.
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
			return Autodesk.Revit.UI.Result.Succeeded;
		}
	}
	/// <summary>
	/// Batch variant of ModifySH, reporting SHCommandName.ModifySHBatch and
	/// CommandId.ModifySHBatch.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class ModifySHBatch : Autodesk.Revit.UI.IExternalCommand
	{
		public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData revit, ref string message, Autodesk.Revit.DB.ElementSet elements)
		{
			System.Resources.ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
			try
			{
				if (!PluginInit.Init(revit))
				{
					throw new Exception("S&H initialize failed");
				}
				new SHModifyBatchCommand().execute();
				TelemetryUtil.SendModifySHInformation( SHCommandName.ModifySHBatch, CommandId.ModifySHBatch);
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
			}
			catch (SHNoGenericLicenseException ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHLicenseException)
			{
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHActiveViewException ex)
			{
				message = ex.Message;
				System.Windows.Forms.MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (Exception ex)
			{
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
			// This is reached only when the try block completes, since every catch returns on its
			// own.
			return Autodesk.Revit.UI.Result.Succeeded;
		}
	}
}
