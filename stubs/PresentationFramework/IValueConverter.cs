// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Data.IValueConverter, the views' converters.
using System.Globalization;

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
