// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.Events.TaskDialogShowingEventArgs, written from the add-ins' calls.
namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// A task dialog that the host is about to show; its message tells what it asks.
    /// </summary>
    public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
    {
        public string Message { get; internal set; } = "";
    }
}
