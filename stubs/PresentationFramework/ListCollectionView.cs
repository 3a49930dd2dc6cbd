// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.ListCollectionView, the view of a list
// that the add-in's view models hold for their windows.
namespace System.Windows.Data
{
    public class ListCollectionView
    {
    }
}
