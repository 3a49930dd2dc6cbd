// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Dock, under WPF's values.
namespace System.Windows.Controls
{
    public enum Dock
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
    }
}
