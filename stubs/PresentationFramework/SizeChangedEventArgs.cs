// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.SizeChangedEventArgs, the size an element was given.
namespace System.Windows
{
    public class SizeChangedEventArgs : EventArgs
    {
        public Size NewSize { get; internal set; }
    }
}
