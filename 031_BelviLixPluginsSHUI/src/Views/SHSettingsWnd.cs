// Own view (the part's windows were not in the first commit): a plain window whose DataContext the director sets;
// its OK button goes to the view model's OK command, as the window's markup would bind it, and accepts the dialog.
using System.Windows;
using System.Windows.Controls;
using BelviLix.Plugins.SH.UI.ViewModels;

namespace BelviLix.Plugins.SH.UI.Views
{
    public partial class SHSettingsWnd : Window
    {
        public Button okButton = new Button { IsDefault = true };

        public SHSettingsWnd()
        {
            Title = "SHSettingsWnd";
            okButton.Click += (s, e) =>
            {
                (DataContext as SHSettingsVM)?.OkCommand.Execute(null);
                DialogResult = true;
            };
        }
    }
}
