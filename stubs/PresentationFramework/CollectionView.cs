// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.CollectionView, the view over a list
// that the view models give their lists. Refresh filters and sorts the source into the view; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace System.Windows.Data
{
    public class CollectionView : IEnumerable, INotifyPropertyChanged
    {
        private Predicate<object> filter;
        private int currentPosition = -1;
        private bool refreshed;

        /// <summary>The source's items that pass the filter, in sort order, as of the last refresh.</summary>
        private protected List<object> ViewItems { get; } = new List<object>();

        public CollectionView(IEnumerable collection)
        {
            SourceCollection = collection;
            if (collection is INotifyCollectionChanged changing)
                changing.CollectionChanged += (s, e) => Refresh();
            Refresh();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual event EventHandler CurrentChanged;
        public virtual event CurrentChangingEventHandler CurrentChanging;

        public virtual IEnumerable SourceCollection { get; }

        public virtual Predicate<object> Filter
        {
            get => filter;
            set { filter = value; Refresh(); }
        }

        public virtual SortDescriptionCollection SortDescriptions { get; } = new SortDescriptionCollection();

        /// <summary>Kept for the view that would show the groups; the items stay in one list.</summary>
        public virtual System.Collections.ObjectModel.ObservableCollection<GroupDescription> GroupDescriptions { get; } = new System.Collections.ObjectModel.ObservableCollection<GroupDescription>();

        public virtual int Count => ViewItems.Count;

        public virtual bool IsEmpty => ViewItems.Count == 0;

        public virtual object CurrentItem => currentPosition >= 0 && currentPosition < ViewItems.Count ? ViewItems[currentPosition] : null;

        public virtual int CurrentPosition => currentPosition;

        public virtual bool MoveCurrentTo(object item) => MoveCurrentToPosition(ViewItems.IndexOf(item));

        public virtual bool MoveCurrentToFirst() => MoveCurrentToPosition(ViewItems.Count > 0 ? 0 : -1);

        public virtual bool MoveCurrentToPosition(int position)
        {
            if (position == currentPosition)
                return CurrentItem != null;
            CurrentChanging?.Invoke(this, new CurrentChangingEventArgs(false));
            currentPosition = position;
            CurrentChanged?.Invoke(this, EventArgs.Empty);
            return CurrentItem != null;
        }

        public virtual bool Contains(object item) => ViewItems.Contains(item);

        public virtual int IndexOf(object item) => ViewItems.IndexOf(item);

        public virtual object GetItemAt(int index) => ViewItems[index];

        public virtual void Refresh()
        {
            object current = CurrentItem;
            int position = currentPosition;
            bool first = !refreshed;
            ViewItems.Clear();
            ViewItems.AddRange(SourceCollection.Cast<object>().Where(item => filter == null || filter(item)));
            Sort(ViewItems);
            refreshed = true;
            // As in WPF: a new view starts on its first item, one before its first item stays there,
            // and the current item is kept where the view still holds it, else the first one is current.
            if (first || current != null)
                currentPosition = current != null && ViewItems.Contains(current) ? ViewItems.IndexOf(current) : ViewItems.Count > 0 ? 0 : -1;
            if (currentPosition >= ViewItems.Count)
                currentPosition = -1;
            if (currentPosition != position || CurrentItem != current)
                CurrentChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Orders the view by the sort descriptions' properties.</summary>
        protected virtual void Sort(List<object> items)
        {
            if (SortDescriptions.Count == 0)
                return;
            items.Sort((a, b) =>
            {
                foreach (SortDescription sd in SortDescriptions)
                {
                    int c = Comparer.Default.Compare(a?.GetType().GetProperty(sd.PropertyName)?.GetValue(a), b?.GetType().GetProperty(sd.PropertyName)?.GetValue(b));
                    if (c != 0)
                        return sd.Direction == ListSortDirection.Ascending ? c : -c;
                }
                return 0;
            });
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);

        protected virtual IEnumerator GetEnumerator() => ViewItems.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
