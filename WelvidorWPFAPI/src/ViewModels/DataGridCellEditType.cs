namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// The editor a property grid cell shows.
    /// </summary>
    public enum DataGridCellEditType
    {
        TextBlock,
        Text,
        Double,
        Integer,
        Bool,
        Combo
    }
}
