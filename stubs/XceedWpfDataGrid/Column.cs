// Stand-in for Xceed.Wpf.DataGrid.Column (not served): a grid column and the field it shows.
namespace Xceed.Wpf.DataGrid
{
    public class Column
    {
        public string FieldName { get; set; }
    }
}
