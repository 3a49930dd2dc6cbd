namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    /// <summary>
    /// An item of a list view model.
    /// </summary>
    public interface IItemVM
    {
    }
}
