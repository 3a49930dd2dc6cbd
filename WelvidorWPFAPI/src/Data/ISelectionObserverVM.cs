namespace Welvidor.WPFAPI.Data
{
    /// <summary>
    /// A view model told by its view when the selection changes; either side may set the flag.
    /// </summary>
    public interface ISelectionObserverVM
    {
        bool SelectionHasChanged { get; set; }
    }
}
