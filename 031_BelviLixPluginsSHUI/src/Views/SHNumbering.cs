// Own view (the part's windows were not in the first commit): a plain window whose DataContext the director sets;
// its loading and its OK button go to the view model's handlers, as the window's markup would bind them.
using System.Windows;
using System.Windows.Controls;
using BelviLix.Plugins.SH.UI.ViewModels;

namespace BelviLix.Plugins.SH.UI.Views
{
    public partial class SHNumbering : Window
    {
        public Button okButton = new Button { IsDefault = true };

        public SHNumbering()
        {
            Title = "SHNumbering";
            Loaded += (s, e) => (DataContext as SHNumberingVM)?.Window_Loaded(s, e);
            okButton.Click += (s, e) => (DataContext as SHNumberingVM)?.OnOkClicked(this, e);
        }
    }
}
