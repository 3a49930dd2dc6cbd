// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.SizeChangedEventHandler, an element's size change.
namespace System.Windows
{
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);
}
