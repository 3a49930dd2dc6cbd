// Stand-in for the AutoCAD .NET API (host not available here): objects being added to a selection; a handler may take some out.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectionAddedEventArgs : System.EventArgs
    {
        private readonly List<int> removed = new List<int>();

        internal SelectionAddedEventArgs(SelectionSet added) { AddedObjects = added; }

        public SelectionSet AddedObjects { get; }

        public void Remove(int index) { if (!removed.Contains(index)) removed.Add(index); }

        internal bool IsRemoved(int index) => removed.Contains(index);
    }
}
