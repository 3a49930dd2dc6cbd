// Stand-in for the WPF property-grid toolkit (Xceed.Wpf.Toolkit), not served by any registry: property order in the grid.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order) { Order = order; }

        public int Order { get; private set; }
    }
}
