namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// View model of a window shown without blocking its owner.
    /// </summary>
    public class ModelessWindowVM : WindowVM
    {
    }
}
