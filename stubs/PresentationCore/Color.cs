// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Color, an sRGB colour with alpha.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };

        public static Color FromRgb(byte r, byte g, byte b) => FromArgb(255, r, g, b);

        /// <summary>Two colours are equal when their four channels are.</summary>
        public static bool operator ==(Color color1, Color color2) => color1.A == color2.A && color1.R == color2.R && color1.G == color2.G && color1.B == color2.B;

        public static bool operator !=(Color color1, Color color2) => !(color1 == color2);

        public bool Equals(Color color) => this == color;

        public override bool Equals(object o) => o is Color color && this == color;

        public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
    }
}
