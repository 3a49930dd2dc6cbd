/*
 * Schematic symbol command that fills two hooks of the add-symbol base: installing a newly created
 * family symbol and naming the transaction group. To install, it hands the symbol to a product
 * installer built on the current UI document and then reports success.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.AddSchematicSymbol)]
	[ARevDatasetDemand(false)]
	[ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.DraftingView, ViewType.Legend, ViewType.Detail })]
	[Transaction(TransactionMode.Manual)]
	public partial class CExtAddSchematicSymbol : CExtAddSymbolBase
	{
		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool installSymbol(FamilySymbol createdSymbol)
		{
			CRevProductInstaller cRevProductInstaller = null;
			bool result;
			List<Element> list = null;
			cRevProductInstaller = new CRevProductInstaller(m_uiDocument);
			list = cRevProductInstaller.promptToInstall(createdSymbol, false);
			GC.KeepAlive(this);
			// installSymbol returns true on every path that does not throw, whatever list
			// promptToInstall gave back.
			result = true;
			return result;
		}

		protected override string transactionGroupText()
		{
			string result = CRevString.localStr(62308, "Add schematic Symbol");
			GC.KeepAlive(this);
			return result;
		}
	}
}
