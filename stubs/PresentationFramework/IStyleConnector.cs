// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Markup.IStyleConnector, which the compiled
// XAML of the windows implements.
namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
