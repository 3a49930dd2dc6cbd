// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.HierarchicalDataTemplate, a tree row's layout
// and the binding to its child rows; kept, nothing is drawn.
namespace System.Windows
{
    public class HierarchicalDataTemplate : DataTemplate
    {
        public Data.BindingBase ItemsSource { get; set; }
    }
}
