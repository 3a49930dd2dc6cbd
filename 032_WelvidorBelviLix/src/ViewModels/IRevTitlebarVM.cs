/*
 * Settable visibility of a title bar's close and help buttons.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public interface IRevTitlebarVM
    {
        bool IsCloseButtonVisible { get; set; }
        bool IsHelpButtonVisible { get; set; }
    }
}
