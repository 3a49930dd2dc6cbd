/*
 * Lod selection command that declares ARevIgnoreViewChecking(true) and hands its work to
 * LodSelection.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Features.Common;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Welvidor.BelviLix;

[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevDatasetDemand(false)]
[ARevIgnoreViewChecking(true)]
[CommandId(CommandId.LODSELECTION)]
public class CExtLodSelection : CExtBaseCommand
{
	[return: MarshalAs(UnmanagedType.U1)]
	private protected override bool performCommandTasks()
	{
		LodSelection lodSelection = null;
		lodSelection = new LodSelection(m_uiApplication);
		bool result = lodSelection.Do();
		GC.KeepAlive(this);
		return result;
	}
}
