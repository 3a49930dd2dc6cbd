using System.Collections.ObjectModel;
using System.Windows.Navigation;
using System.Windows.Threading;
using RenriRix.Enums;

namespace RenriRix.ViewModels
{
    /// <summary>
    /// The settings page: a tree of sub-pages, one shown at a time.
    /// </summary>
    public class SettingsViewModel : ViewModelWithNavigationBase
    {
        public SettingsViewModel(Dispatcher dispatcher, NavigationService navigator) : base(dispatcher, navigator) { }

        public ObservableCollection<SettingsTreeNodeViewModel> Nodes { get; } = new ObservableCollection<SettingsTreeNodeViewModel>();

        public bool Navigate(SettingsSubView subView) => Navigate(subView.ToString());
    }
}
