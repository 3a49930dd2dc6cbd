// Stand-in for Xceed.Wpf.DataGrid.Converters.ForeignKeyConverter (not served): turns a cell's key into the value shown, and back.
namespace Xceed.Wpf.DataGrid.Converters
{
    public class ForeignKeyConverter
    {
        public virtual object GetValueFromKey(object key, ForeignKeyConfiguration configuration) => key;

        public virtual object GetKeyFromValue(object value, ForeignKeyConfiguration configuration) => value;
    }
}
