// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.PropertyGroupDescription, grouping by a
// property of the items (a view that nothing draws keeps its grouping only).
using System.ComponentModel;
using System.Globalization;

namespace System.Windows.Data
{
    public class PropertyGroupDescription : GroupDescription
    {
        public PropertyGroupDescription(string propertyName) { PropertyName = propertyName; }

        public string PropertyName { get; set; }

        /// <summary>The item's value of the property.</summary>
        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
            => item?.GetType().GetProperty(PropertyName)?.GetValue(item);
    }
}
