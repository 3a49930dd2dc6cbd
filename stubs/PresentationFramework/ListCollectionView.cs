// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.ListCollectionView, a collection view
// over a list that items can be added to and removed from.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Data
{
    public class ListCollectionView : CollectionView
    {
        private IComparer customSort;

        public ListCollectionView(IList list) : base(list)
        {
        }

        /// <summary>The view's items, filtered and sorted.</summary>
        protected IList InternalList => ViewItems;

        public IComparer CustomSort
        {
            get => customSort;
            set { customSort = value; Refresh(); }
        }

        public object AddNewItem(object newItem)
        {
            ((IList)SourceCollection).Add(newItem);
            return newItem;
        }

        public void CommitNew() => Refresh();

        public bool IsAddingNew => false;

        /// <summary>No item is edited in a view that no one sees.</summary>
        public bool IsEditingItem => false;

        public void CommitEdit()
        {
        }

        public bool CanRemove => true;

        public void CancelNew()
        {
        }

        public void Remove(object item)
        {
            ((IList)SourceCollection).Remove(item);
            Refresh();
        }

        protected override void Sort(List<object> items)
        {
            if (customSort != null)
                items.Sort(customSort.Compare);
            else
                base.Sort(items);
        }
    }
}
