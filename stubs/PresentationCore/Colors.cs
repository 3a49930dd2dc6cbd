// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Colors, the named colours used.
namespace System.Windows.Media
{
    public static class Colors
    {
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
    }
}
