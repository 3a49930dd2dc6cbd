/*
 * Provides an extension that commits any pending add or edit on a WPF list view before refreshing
 * it, because Refresh throws while either transaction is open.
 */
using System.Windows.Data;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    public static class ListCollectionViewExtension
    {
        public static void RefreshSafe(this ListCollectionView listView)
        {
            // A null view is skipped silently rather than throwing.
            if (listView != null)
            {
                if (listView.IsAddingNew)
                {
                    listView.CommitNew();
                    listView.CommitNew();
                }
                if (listView.IsEditingItem)
                {
                    listView.CommitEdit();
                    listView.CommitEdit();
                }
                listView.Refresh();
            }
        }
    }
}
