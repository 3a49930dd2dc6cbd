/*
 * Deletes S&H items through SHDeleteCommand inside one manual transaction, then sends delete
 * telemetry. Initialization runs after the transaction has started. A failed initialization
 * therefore throws into the general catch, which rolls the transaction back and returns Failed.
 */
using System;
using AldaZa;
using BrabeRex;

namespace BelviLix.Plugins.Revit.SH.Commands
{
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class DeleteSH : Autodesk.Revit.UI.IExternalCommand
	{
		public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData revit, ref string message, Autodesk.Revit.DB.ElementSet elements)
		{
			Autodesk.Revit.DB.Document document = revit.Application.ActiveUIDocument.Document;
			System.Resources.ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
			SHDeleteCommand deleteCommand = new SHDeleteCommand();
			using (Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(document, resourceManager.GetString("TRANSACTION_DeleteSH")))
			{
				try
				{
					transaction.Start();
					if (!PluginInit.Init(revit))
					{
						throw new Exception("S&H initialize failed");
					}
					deleteCommand.execute();
					SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
					// Telemetry below is reached only through this path, once Commit returns and
					// the using block exits.
					transaction.Commit();
				}
				catch (SHNoGenericLicenseException ex)
				{
					// The license and active-view catches return without calling RollBack, leaving
					// the started transaction to the using block's dispose.
					System.Windows.Forms.MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
					return Autodesk.Revit.UI.Result.Succeeded;
				}
				catch (SHLicenseException)
				{
					return Autodesk.Revit.UI.Result.Succeeded;
				}
				catch (SHActiveViewException)
				{
					System.Windows.Forms.MessageBox.Show(resourceManager.GetString("Warning_ModelViewNotActive"), resourceManager.GetString("UI_WaringTitle"));
					return Autodesk.Revit.UI.Result.Succeeded;
				}
				catch (Exception ex)
				{
					SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
					// Only this catch rolls back explicitly, and it reports Failed with the
					// exception text.
					transaction.RollBack();
					message = ex.Message;
					return Autodesk.Revit.UI.Result.Failed;
				}
			}
			TelemetryUtil.SendModifySHInformation( SHCommandName.DeleteSH, CommandId.DeleteSH);
			return Autodesk.Revit.UI.Result.Succeeded;
		}
	}
}
