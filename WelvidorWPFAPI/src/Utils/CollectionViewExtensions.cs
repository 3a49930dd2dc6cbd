using System.ComponentModel;
using System.Windows.Data;

namespace Welvidor.WPFAPI.Utils
{
    /// <summary>
    /// Refresh that does not throw while an item is being added or edited in the view.
    /// </summary>
    public static class CollectionViewExtensions
    {
        public static void RefreshSafe(this CollectionView view)
        {
            if (view is IEditableCollectionView editable)
            {
                if (editable.IsAddingNew)
                    editable.CommitNew();
                if (editable.IsEditingItem)
                    editable.CommitEdit();
            }
            view.Refresh();
        }
    }
}
