/*
 * Describes a source that raises before and after events, each carrying a Revit document, and has
 * its own Guid.
 */
using System;

namespace Welvidor.BelviLix.Command.Batch
{
	public interface ITriggerEventSource
	{
		event EventHandler<Autodesk.Revit.DB.Document> OnBefore;
		event EventHandler<Autodesk.Revit.DB.Document> OnAfter;
		Guid GlobalId { get; }
	}
}
