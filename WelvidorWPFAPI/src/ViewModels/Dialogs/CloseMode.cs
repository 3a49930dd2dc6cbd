namespace Welvidor.WPFAPI.ViewModels.Dialogs
{
    /// <summary>
    /// How an item's view was closed; sent with the item as sender.
    /// </summary>
    public enum CloseMode
    {
        Close,
        Delete,
    }
}
