// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.DataTemplate, the layout a content control
// shows its content in.
namespace System.Windows
{
    public class DataTemplate : FrameworkTemplate
    {
    }
}
