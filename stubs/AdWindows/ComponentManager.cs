// Stand-in for the host ribbon library (Autodesk.Windows, not served): the host's ribbon.
namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }
}
