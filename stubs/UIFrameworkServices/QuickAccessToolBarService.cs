// Stand-in for the host's quick access toolbar service (UIFrameworkServices, part of the host program): the host's
// undo and redo buttons. There is no host undo stack here, so a request is counted and nothing more.
namespace UIFrameworkServices
{
	public static class QuickAccessToolBarService
	{
		/// <summary>Undo steps asked for so far (redo steps count negative).</summary>
		public static int requestedUndoSteps { get; private set; }

		public static void performMultipleUndoRedoOperations(bool undo, int count)
		{
			requestedUndoSteps += undo ? count : -count;
		}
	}
}
