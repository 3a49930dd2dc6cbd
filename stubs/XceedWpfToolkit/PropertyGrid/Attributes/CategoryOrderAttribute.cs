// Stand-in for the WPF property-grid toolkit (Xceed.Wpf.Toolkit), not served by any registry: category order in the grid.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CategoryOrderAttribute : Attribute
    {
        public CategoryOrderAttribute(string name, int order) { Name = name; Order = order; }

        public string Name { get; private set; }

        public int Order { get; private set; }
    }
}
