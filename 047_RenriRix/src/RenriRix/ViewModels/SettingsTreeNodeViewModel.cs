using System.Collections.ObjectModel;

namespace RenriRix.ViewModels
{
    /// <summary>
    /// One entry of the settings tree: the key of its page, its title, tooltip and sub-entries.
    /// </summary>
    public class SettingsTreeNodeViewModel
    {
        public SettingsTreeNodeViewModel(string key, string title, string toolTip, ObservableCollection<SettingsTreeNodeViewModel> children)
        {
            Key = key;
            Title = title;
            ToolTip = toolTip;
            Children = children ?? new ObservableCollection<SettingsTreeNodeViewModel>();
        }

        public string Key { get; }
        public string Title { get; }
        public string ToolTip { get; }
        public ObservableCollection<SettingsTreeNodeViewModel> Children { get; }
    }
}
