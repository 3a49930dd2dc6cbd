// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.WindowCollection, the application's open windows.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows
{
    public sealed class WindowCollection : ICollection
    {
        private readonly List<Window> windows = new List<Window>();

        public Window this[int index] => windows[index];
        public int Count => windows.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => windows;

        // by reference: Mono's DependencyObject has no Equals
        internal void Add(Window window)
        {
            if (!windows.Exists(w => ReferenceEquals(w, window))) windows.Add(window);
        }

        internal void Remove(Window window) => windows.RemoveAll(w => ReferenceEquals(w, window));

        public void CopyTo(Window[] array, int index) => windows.CopyTo(array, index);
        void ICollection.CopyTo(Array array, int index) => ((ICollection)windows).CopyTo(array, index);
        public IEnumerator GetEnumerator() => windows.GetEnumerator();
    }
}
