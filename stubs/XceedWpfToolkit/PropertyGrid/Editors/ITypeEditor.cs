// Stand-in for the WPF property-grid toolkit (Xceed.Wpf.Toolkit), not served by any registry: a custom property editor.
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}
