// Own view (the part's windows were not in the first commit): a plain window whose DataContext the director sets;
// its loading and its OK button go to the view model's handlers, as the window's markup would bind them.
using System.Windows;
using System.Windows.Controls;
using BelviLix.Plugins.SH.UI.ViewModels;

namespace BelviLix.Plugins.SH.UI.Views
{
    public partial class ExportDXF : Window
    {
        public Button okButton = new Button { IsDefault = true };

        public ExportDXF()
        {
            Title = "ExportDXF";
            Loaded += (s, e) => (DataContext as ExportDXFVM)?.Window_Loaded(s, e);
            okButton.Click += (s, e) => (DataContext as ExportDXFVM)?.OnOkClicked(this, e);
        }
    }
}
