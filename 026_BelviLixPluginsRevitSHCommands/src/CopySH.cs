/*
 * Runs a repeating S&H copy command in the active Revit document, one manual transaction per copy
 * round, until the copy command reports it is done. The shared SH interaction is looked up once
 * after plugin initialization. When it is a DrareRex.RevitSHInteration, it is handed each new
 * transaction, told not to commit by itself, and detached again on every way out. After each
 * committed round, copies whose family symbol cannot be updated are deleted; a rolled-back round
 * instead purges the copied ids. Telemetry is sent only when the loop ends normally.
 */
using Autodesk.Revit.DB;
using ZalveZo;
using AldaZa;
using BrabeRex;
using AlveVia;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BelviLix.Plugins.Revit.SH.Commands
{
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
	public class CopySH : Autodesk.Revit.UI.IExternalCommand
	{
		public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData revit, ref string message, Autodesk.Revit.DB.ElementSet elements)
		{
			Autodesk.Revit.DB.Document document = revit.Application.ActiveUIDocument.Document;
			System.Resources.ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
			SHCopyCommand copyCommand = new SHCopyCommand();
			try
			{
				// If initialization fails, by returning false or by throwing, a box is shown and
				// the command still returns Succeeded, so Revit reports no error.
				if (!PluginInit.Init(revit))
				{
					MessageBox.Show("S&H initialize failed", resourceManager.GetString("UI_WaringTitle"));
					return Autodesk.Revit.UI.Result.Succeeded;
				}
			}
			catch (Exception)
			{
				MessageBox.Show("S&H initialize failed");
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			ISHInteraction shInteraction = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
			DrareRex.RevitSHInteration revitSHInteration = shInteraction as DrareRex.RevitSHInteration;
			bool keepCopying = true;
			while (keepCopying)
			{
				// A new transaction is made on each pass. Breaking out inside the using disposes
				// the started transaction without a commit.
				using (Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(document, resourceManager.GetString("TRANSACTION_CopySH")))
				{
					try
					{
						transaction.Start();
						if (revitSHInteration != null)
						{
							revitSHInteration.SetTranstion(transaction);
							revitSHInteration.SetNeedCommited(false);
						}
						// A false result ends copying. The break leaves both the using block and
						// the while loop, so the telemetry and detach steps after the loop still
						// run.
						keepCopying = copyCommand.execute();
						if (!keepCopying)
						{
							break;
						}
						// This is cleared before Commit, so it is already reset whatever status
						// the commit returns.
						SHTelemetrySettings.CurrentCommandName =  SHCommandName.None;
						Autodesk.Revit.DB.TransactionStatus transactionStatus = transaction.Commit();
						if (transactionStatus == TransactionStatus.Committed)
						{
							keepCopying = true;
						}
						else if (transactionStatus == TransactionStatus.RolledBack)
						{
							keepCopying = false;
							// The commit was undone, so every copy the command recorded is removed
							// from the SH related data and from the instance DB, which is keyed by
							// the document's hash code.
							List<string> copiedSHIds = copyCommand.getCopiedSHIds();
							SHInstanceDB dB = SHInstanceDB.GetDB();
							foreach (string item in copiedSHIds)
							{
								shInteraction.deleteSHRelatedDataInTransaction(item);
								dB.RemoveSHInstance(document.GetHashCode(), item);
							}
						}
						else
						{
							keepCopying = false;
							// Any status other than Committed or RolledBack also ends the loop and
							// resynchronizes the instance DB.
							shInteraction.SyncSHInstanceDB();
						}
					}
					catch (SHNoGenericLicenseException ex)
					{
						// Each catch rolls back, detaches the interaction and returns Succeeded.
						// Only the generic-license and general cases show the exception text.
						transaction.RollBack();
						if (revitSHInteration != null)
						{
							revitSHInteration.SetNeedCommited(false);
							revitSHInteration.SetTranstion(null);
						}
						MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
						return Autodesk.Revit.UI.Result.Succeeded;
					}
					catch (SHLicenseException)
					{
						transaction.RollBack();
						if (revitSHInteration != null)
						{
							revitSHInteration.SetNeedCommited(false);
							revitSHInteration.SetTranstion(null);
						}
						return Autodesk.Revit.UI.Result.Succeeded;
					}
					catch (Exception ex)
					{
						SHTelemetrySettings.CurrentCommandName = SHCommandName.None;
						transaction.RollBack();
						if (revitSHInteration != null)
						{
							revitSHInteration.SetNeedCommited(false);
							revitSHInteration.SetTranstion(null);
						}
						MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
						return Autodesk.Revit.UI.Result.Succeeded;
					}
				}
				try
				{
					// This runs only after a Committed status. After a rollback or any other
					// status, keepCopying is already false and the loop ends here.
					if (keepCopying)
					{
						List<string> copiedSHIds = copyCommand.getCopiedSHIds();
						List<string> invalidSymbolIds = new List<string>();
						foreach (string copiedId in copiedSHIds)
						{
							SHInstance instance = null;
							shInteraction.getSHInstance(copiedId, ref instance, true);
							// Assembly parts are skipped. A copy counts as invalid only when it
							// was found and updateSHFamilySymbol returns false.
							if (instance != null && !instance.IsAssemblyPart() && !SHEditLogic.updateSHFamilySymbol(instance))
							{
								invalidSymbolIds.Add(instance.InstanceID);
							}
						}
						if (invalidSymbolIds.Count > 0)
						{
							MessageBox.Show(resourceManager.GetString("Warning_CopySHNoValidSymbol"), resourceManager.GetString("UI_WaringTitle"));
							Dictionary<string, SHInstance> allSHInDocument = SHInstanceDB.GetDB().GetAllSHInDocument(document.GetHashCode());
							foreach (string invalidId in invalidSymbolIds)
							{
								// Only ids still present in the document's instance map are
								// deleted, so ids that are already gone are skipped.
								if (allSHInDocument.ContainsKey(invalidId))
								{
									shInteraction.deleteSHInTransaction(invalidId, true);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, resourceManager.GetString("UI_WaringTitle"));
					if (revitSHInteration != null)
					{
						revitSHInteration.SetNeedCommited(false);
						revitSHInteration.SetTranstion(null);
					}
					return Autodesk.Revit.UI.Result.Succeeded;
				}
			}
			TelemetryUtil.SendModifySHInformation( SHCommandName.CopySH, CommandId.CopySH);
			if (revitSHInteration != null)
			{
				revitSHInteration.SetNeedCommited(false);
				revitSHInteration.SetTranstion(null);
			}
			return Autodesk.Revit.UI.Result.Succeeded;
		}
	}
}
