// Stand-in for the host ribbon library (Autodesk.Windows, not served): a ribbon tab.
namespace Autodesk.Windows
{
    public class RibbonTab
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
