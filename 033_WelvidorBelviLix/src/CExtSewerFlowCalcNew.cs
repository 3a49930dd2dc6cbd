/*
 * Runs the sewer flow calculation command: the Revit UI application is handed to a generic
 * calculation runner specialised for the sewer flow calculator, and whatever its Do returns
 * becomes the command's success result.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
	[ARevDatasetDemand(false)]
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.SewerFlowCalc)]
	[ARevVirtualDbContentId((VirtualDataContentId)1, (VirtualDataContentId)7)]
	public class CExtSewerFlowCalcNew : CExtBaseCommand
	{
		[return: MarshalAs(UnmanagedType.U1)]
		private protected override bool performCommandTasks()
		{
			CalculationsCommon<CRevSewerFlowCalc> calculationsCommon = new CalculationsCommon<CRevSewerFlowCalc>(this.m_uiApplication);
			bool result = calculationsCommon.Do();
			GC.KeepAlive(this);
			return result;
		}
	}
}
