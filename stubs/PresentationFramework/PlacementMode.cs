// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.PlacementMode, where a popup opens.
namespace System.Windows.Controls.Primitives
{
    public enum PlacementMode
    {
        Absolute = 0,
        Relative = 1,
        Bottom = 2,
        Center = 3,
        Right = 4,
        AbsolutePoint = 5,
        RelativePoint = 6,
        Mouse = 7,
        MousePoint = 8,
        Left = 9,
        Top = 10,
        Custom = 11,
    }
}
