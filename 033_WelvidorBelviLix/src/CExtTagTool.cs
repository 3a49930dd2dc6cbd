/*
 * Tag tool command that lends the UI application to CRevTagTool, edits the tag configuration of
 * the active document, then clears the application again and reports success.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[Regeneration(RegenerationOption.Manual)]
	[ARevDatasetDemand(false)]
	[ARevIgnoreViewChecking(true)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.TagTool)]
	[Transaction(TransactionMode.Manual)]
	public class CExtTagTool : CExtBaseCommand
	{
		[return: MarshalAs(UnmanagedType.U1)]
		private protected override bool performCommandTasks()
		{
			CRevTagTool.setObjects(m_uiApplication);
			CRevTagTool.editConfiguration(m_document);
			// This clearing runs only if editConfiguration returns normally.
			CRevTagTool.setObjects(null);
			GC.KeepAlive(this);
			return true;
		}
	}
}
