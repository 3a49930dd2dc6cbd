// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Visibility, as the view models hold it.
namespace System.Windows
{
    public enum Visibility : byte
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}
