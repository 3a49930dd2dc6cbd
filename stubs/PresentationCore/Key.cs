// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Input.Key, the keys the views test for, under
// WPF's values.
namespace System.Windows.Input
{
    public enum Key
    {
        None = 0,
        Enter = 6,
        Escape = 13,
    }
}
