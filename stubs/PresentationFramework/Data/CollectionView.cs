// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.CollectionView, the view
// over a list that a dialog's list box shows, with its current item (the first one, as it is made).
using System.Collections;
using System.Linq;

namespace System.Windows.Data
{
    public class CollectionView
    {
        private readonly IEnumerable source;

        public CollectionView(IEnumerable collection)
        {
            source = collection;
            MoveCurrentToFirst();
        }

        public object CurrentItem { get; private set; }

        public int CurrentPosition { get; private set; } = -1;

        public bool MoveCurrentToFirst() => MoveCurrentToPosition(0);

        /// <summary>Makes the item current, as the user's click in the list does; false when the list doesn't hold it.</summary>
        public bool MoveCurrentTo(object item) => MoveCurrentToPosition(source.Cast<object>().ToList().IndexOf(item));

        public bool MoveCurrentToPosition(int position)
        {
            var items = source.Cast<object>().ToList();
            CurrentPosition = position >= 0 && position < items.Count ? position : -1;
            CurrentItem = CurrentPosition < 0 ? null : items[CurrentPosition];
            return CurrentItem != null;
        }

        /// <summary>Shows the list again after it changed; the current item stays when the list still holds it.</summary>
        public void Refresh()
        {
            if (!MoveCurrentTo(CurrentItem)) MoveCurrentToFirst();
        }
    }
}
