// Stand-in for the WPF property-grid toolkit (Xceed.Wpf.Toolkit), not served by any registry: one value of an ItemCollection.
namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    public class Item
    {
        public string DisplayName { get; set; }

        public object Value { get; set; }
    }
}
