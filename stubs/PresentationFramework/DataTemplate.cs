// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.DataTemplate, the view a modal dialog's
// content selector picks for its content.
namespace System.Windows
{
    public class DataTemplate
    {
    }
}
