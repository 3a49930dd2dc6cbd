// Stand-in for the AutoCAD .NET API (host not available here): a color given by its index.
namespace Autodesk.AutoCAD.Colors
{
    public sealed class Color
    {
        private Color(ColorMethod method, short index) { ColorMethod = method; ColorIndex = index; }

        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }

        public static Color FromColorIndex(ColorMethod method, short index) => new Color(method, index);
    }
}
