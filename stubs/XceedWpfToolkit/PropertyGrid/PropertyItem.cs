// Stand-in for the WPF property-grid toolkit (Xceed.Wpf.Toolkit), not served by any registry: one property shown in the grid.
namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyItem
    {
        public object Instance { get; set; }

        public bool IsReadOnly { get; set; }

        public string PropertyName { get; set; }
    }
}
