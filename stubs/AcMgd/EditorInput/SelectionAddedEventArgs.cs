// Stand-in for the AutoCAD .NET API (host not available here): objects being added to a selection.
namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectionAddedEventArgs : System.EventArgs
    {
        internal SelectionAddedEventArgs(SelectionSet added) { AddedObjects = added; }

        public SelectionSet AddedObjects { get; }

        /// <summary>Takes an object out of the selection; the stand-in keeps no selection, so nothing stays.</summary>
        public void Remove(int index) { }
    }
}
