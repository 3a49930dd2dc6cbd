// Stand-in for the AutoCAD .NET API (host not available here): the look of a palette set.
namespace Autodesk.AutoCAD.Windows
{
    [System.Flags]
    public enum PaletteSetStyles
    {
        NameEditable = 0x1,
        ShowPropertiesMenu = 0x2,
        ShowAutoHideButton = 0x4,
        ShowCloseButton = 0x8,
        Snappable = 0x10,
        UsePaletteNameAsTitle = 0x20
    }
}
