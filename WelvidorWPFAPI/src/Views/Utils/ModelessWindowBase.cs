namespace Welvidor.WPFAPI.Views.Utils
{
    /// <summary>
    /// Base of the windows shown without blocking their owner.
    /// </summary>
    public class ModelessWindowBase : WindowBase
    {
    }
}
