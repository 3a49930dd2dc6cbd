// Stand-in for the WPF property-grid toolkit (Xceed.Wpf.Toolkit), not served by any registry: the source of a property's values.
namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    public interface IItemsSource
    {
        ItemCollection GetValues();
    }
}
