// Stand-in for the WPF property-grid toolkit (Xceed.Wpf.Toolkit), not served by any registry: names the IItemsSource type that lists a property's values.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ItemsSourceAttribute : Attribute
    {
        public ItemsSourceAttribute(Type type) { Type = type; }

        public Type Type { get; private set; }
    }
}
