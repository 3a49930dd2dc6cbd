/*
 * Builds the controller's main window in code: a frame that hosts the active page and a popup
 * holding a one-line info label. The popup is anchored relative to the window. The controls are
 * created before the view model, which receives the window's Dispatcher and the window itself and
 * becomes the DataContext for bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MahApps.Metro.Controls;
using RenriRix.ViewModels;
using RenriRix.Views;

namespace RenriRix
{
    /// <summary>
    /// The controller's main window: a frame for the active page and an info bar popup.
    /// </summary>
    public class MainWindowView : MetroWindow
    {
        public MainWindowView()
        {
            Title = ConfigManager.DialogTitle;
            Width = 1024;
            Height = 768;
            InfoLabel = new Label { Height = 30 };
            // PlacementTarget is the window itself, so the popup's position is taken relative to
            // the window.
            InfoPopup = new Popup { Child = InfoLabel, Placement = PlacementMode.Relative, PlacementTarget = this };
            // Hidden navigation UI keeps the frame from drawing its back and forward chrome.
            ActiveViewContrainer = new Frame { NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden };
            var grid = new Grid();
            grid.Children.Add(ActiveViewContrainer);
            Content = grid;
            MultiInsertView = new MultiInsertView();
            // Created after all controls exist, because the view model gets this window and may
            // reach its controls at once.
            ViewModel = new MainWindowViewModel(Dispatcher, this);
            DataContext = ViewModel;
        }

        public MainWindowViewModel ViewModel { get; }

        public Frame ActiveViewContrainer { get; }

        public Label InfoLabel { get; }

        public Popup InfoPopup { get; }

        public MultiInsertView MultiInsertView { get; }

        public Window Window => this;

        public bool IsCloseButtonEnabled { get; set; } = true;

        public bool ShowCloseButton { get; set; } = true;
    }
}
