/*
 * Declares the specific heat capacity command with manual transactions, and gives it a static
 * m_VmId GUID that is created once when the type is first used and shared by every instance.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix
{
	[ARevDatasetDemand(false)]
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.SpecificHeatCapa)]
	public class CExtSpecificHeat : CExtBaseCommand
	{
		private static string m_VmId = Guid.NewGuid().ToString();
	}
}
