// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.ListCollectionView.
using System.Collections;

namespace System.Windows.Data
{
    public class ListCollectionView : CollectionView
    {
        public ListCollectionView(IList list) : base(list)
        {
        }
    }
}
