// Stand-in for the WPF property-grid toolkit (Xceed.Wpf.Toolkit), not served by any registry: the values a property may take.
using System.Collections.Generic;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    public class ItemCollection : List<Item>
    {
        public void Add(object value)
        {
            Add(value, value == null ? null : value.ToString());
        }

        public void Add(object value, string displayName)
        {
            Add(new Item { Value = value, DisplayName = displayName });
        }
    }
}
