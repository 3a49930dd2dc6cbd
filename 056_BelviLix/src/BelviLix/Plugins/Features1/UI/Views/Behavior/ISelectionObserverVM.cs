/*
 * Contract for a view model exposing a settable flag that records whether the selection has
 * changed.
 */
using BelviLix.Plugins.Features1.UI.Models;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.Plugins.Features1.UI.Views.Behavior
{
    public interface ISelectionObserverVM
    {
        bool SelectionHasChanged { get; set; }
    }
}
