/*
 * Declares a callback that navigates to a given AppView.
 */
using RenriRix.Enums;

namespace RenriRix.Handlers
{
    internal delegate void NavigateToViewDelegate(AppView view);
}
