namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    /// <summary>
    /// An item of a list view model: selected, active, and shown or hidden by a filter.
    /// </summary>
    public interface IItemVM
    {
        long Id { get; }

        bool IsSelected { get; set; }

        bool IsActive { get; set; }

        bool IsVisible { get; }

        void ApplyFilter(string filterText);
    }
}
