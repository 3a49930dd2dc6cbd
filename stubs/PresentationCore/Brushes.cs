// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Brushes, the named colours the views use.
namespace System.Windows.Media
{
    public static class Brushes
    {
        public static SolidColorBrush Red => new SolidColorBrush(Color.FromRgb(0xFF, 0x00, 0x00));
        public static SolidColorBrush LightCoral => new SolidColorBrush(Color.FromRgb(0xF0, 0x80, 0x80));
        public static SolidColorBrush Orange => new SolidColorBrush(Color.FromRgb(0xFF, 0xA5, 0x00));
        public static SolidColorBrush LightBlue => new SolidColorBrush(Color.FromRgb(0xAD, 0xD8, 0xE6));
    }
}
