/*
 * Seven Revit external commands, each starting one kind of S&H support or hanger installation
 * inside the same wrapper. Every Execute initializes the plugin, runs its installation command
 * object, and sends install telemetry only when execute returns true. On the normal path it then
 * clears the current telemetry command name. License, generic-license and active-view exceptions
 * become Succeeded results, with a message box only for the generic-license and active-view cases.
 * Any other exception, including a failed initialization, clears the command name, copies its text
 * into message and returns Failed. None of these wrappers opens a Revit transaction itself.
 */
using System;
using System.Windows.Forms;
using AldaZa;
using BrabeRex;

namespace BelviLix.Plugins.Revit.SH.Commands
{
	/// <summary>
	/// Starts multilayer hanger installation and reports it under
	/// CommandId.InstallMultilayerHangerSH.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class InstallMultilayerHanger : Autodesk.Revit.UI.IExternalCommand
	{
		public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData revit, ref string message, Autodesk.Revit.DB.ElementSet elements)
		{
			System.Resources.ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
			try
			{
				if (!PluginInit.Init(revit))
				{
					// This is thrown so the general catch below turns a failed initialization into
					// Result.Failed with this text in message.
					throw new Exception("S&H initialize failed");
				}
				InstallMultilayerHangerCommand installMultilayerHangerCommand = new InstallMultilayerHangerCommand();
				if (installMultilayerHangerCommand.execute())
				{
					// Telemetry takes the command object itself plus its id. A false result from
					// execute skips telemetry but still returns Succeeded.
					TelemetryUtil.SendInstallSHInformation(installMultilayerHangerCommand, CommandId.InstallMultilayerHangerSH);
				}
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHNoGenericLicenseException ex)
			{
				// Catch clauses are tried in order, so a SHNoGenericLicenseException lands here
				// and its own message is shown, even if it would also match SHLicenseException.
				MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHLicenseException)
			{
				// Other license failures return Succeeded silently, with no box and no message.
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHActiveViewException)
			{
				// The exception's own text is not used; a localized warning from the resources is
				// shown instead.
				MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (Exception ex)
			{
				// This path also handles a false PluginInit.Init. The command name is cleared here
				// because the reset after execute was skipped.
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
		}
	}
	/// <summary>
	/// Multi-column hanger variant. It follows the same flow as InstallMultilayerHanger and reports
	/// CommandId.InstallMultiColumnHangerSH.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class InstallMultiColumnHanger : Autodesk.Revit.UI.IExternalCommand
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
				InstallMultiColumnHangerCommand installMultiColumnHangerCommand = new InstallMultiColumnHangerCommand();
				if (installMultiColumnHangerCommand.execute())
				{
					TelemetryUtil.SendInstallSHInformation(installMultiColumnHangerCommand, CommandId.InstallMultiColumnHangerSH);
				}
				// The name is cleared on the normal path whether or not execute returned true.
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHNoGenericLicenseException ex)
			{
				MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHLicenseException)
			{
				// Unlike the normal and general-exception paths, the license catches leave
				// CurrentCommandName as it was.
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHActiveViewException)
			{
				MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (Exception ex)
			{
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
		}
	}
	/// <summary>
	/// Wall support variant, reporting CommandId.InstallSupportOnWallSH.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class InstallSupportOnWall : Autodesk.Revit.UI.IExternalCommand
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
				InstallSupportOnWallCommand installSupportOnWallCommand = new InstallSupportOnWallCommand();
				// Only a true result leads to install telemetry for the wall support command.
				if (installSupportOnWallCommand.execute())
				{
					TelemetryUtil.SendInstallSHInformation(installSupportOnWallCommand, CommandId.InstallSupportOnWallSH);
				}
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHNoGenericLicenseException ex)
			{
				MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHLicenseException)
			{
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHActiveViewException)
			{
				// message is left unchanged here, so Revit receives Succeeded with no text.
				MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (Exception ex)
			{
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
		}
	}
	/// <summary>
	/// Vertical MEP support variant, reporting CommandId.InstallSupportVerticalMEPSH.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class InstallSupportVerticalMEP : Autodesk.Revit.UI.IExternalCommand
	{
		public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData revit, ref string message, Autodesk.Revit.DB.ElementSet elements)
		{
			System.Resources.ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
			try
			{
				if (!PluginInit.Init(revit))
				{
					// Its text ends up in message through the general catch, together with
					// Result.Failed.
					throw new Exception("S&H initialize failed");
				}
				InstallSupportVerticalMEPCommand installSupportVerticalMEPCommand = new InstallSupportVerticalMEPCommand();
				if (installSupportVerticalMEPCommand.execute())
				{
					TelemetryUtil.SendInstallSHInformation(installSupportVerticalMEPCommand, CommandId.InstallSupportVerticalMEPSH);
				}
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHNoGenericLicenseException ex)
			{
				MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHLicenseException)
			{
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHActiveViewException)
			{
				MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (Exception ex)
			{
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
		}
	}
	/// <summary>
	/// Multi-connect hanger variant, reporting CommandId.InstallMultiConnectHangerSH.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class InstallMultiConnectHanger : Autodesk.Revit.UI.IExternalCommand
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
				// A new command object is made on every run, so no state carries over between
				// invocations of this wrapper.
				InstallMultiConnectHangerCommand installMultiConnectHangerCommand = new InstallMultiConnectHangerCommand();
				if (installMultiConnectHangerCommand.execute())
				{
					TelemetryUtil.SendInstallSHInformation(installMultiConnectHangerCommand, CommandId.InstallMultiConnectHangerSH);
				}
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHNoGenericLicenseException ex)
			{
				MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHLicenseException)
			{
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHActiveViewException)
			{
				MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (Exception ex)
			{
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
		}
	}
	/// <summary>
	/// Single-layer floor support variant, reporting CommandId.InstallSinglelayerSupportFloorSH.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class InstallSinglelayerSupportFloor : Autodesk.Revit.UI.IExternalCommand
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
				InstallSinglelayerSupportFloorCommand installSinglelayerSupportFloorCommand = new InstallSinglelayerSupportFloorCommand();
				if (installSinglelayerSupportFloorCommand.execute())
				{
					TelemetryUtil.SendInstallSHInformation(installSinglelayerSupportFloorCommand, CommandId.InstallSinglelayerSupportFloorSH);
				}
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHNoGenericLicenseException ex)
			{
				MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHLicenseException)
			{
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHActiveViewException)
			{
				MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (Exception ex)
			{
				// Failed is returned only from this catch; every other way out of the wrapper
				// reports Succeeded.
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
		}
	}
	/// <summary>
	/// Multilayer floor support variant, reporting CommandId.InstallMultilayerSupportFloorSH.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class InstallMultilayerSupportFloor : Autodesk.Revit.UI.IExternalCommand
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
				InstallMultilayerSupportFloorCommand installMultilayerSupportFloorCommand = new InstallMultilayerSupportFloorCommand();
				if (installMultilayerSupportFloorCommand.execute())
				{
					// This id is what separates this variant's telemetry from the single-layer
					// floor command above.
					TelemetryUtil.SendInstallSHInformation(installMultilayerSupportFloorCommand, CommandId.InstallMultilayerSupportFloorSH);
				}
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHNoGenericLicenseException ex)
			{
				MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHLicenseException)
			{
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (SHActiveViewException)
			{
				MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (Exception ex)
			{
				SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
		}
	}
}
