// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Color, a colour a view model holds.
namespace System.Windows.Media
{
    public struct Color
    {
    }
}
