using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The link spaces to switchboards dialog: the switchboards of its view model to choose from (the
    /// view's current item is the choice) and OK, which runs the view model's OK command and closes.
    /// </summary>
    public class LinkSpacesToSwitchboardsWindow : WindowBase
    {
        private readonly ComboBox switchBoards = new ComboBox { DisplayMemberPath = nameof(SimpleItemVM.Text1), Margin = new Thickness(0, 0, 0, 10) };

        private readonly Button okButton = new Button { Content = "OK", IsDefault = true, Width = 90, HorizontalAlignment = HorizontalAlignment.Right };

        public LinkSpacesToSwitchboardsWindow()
        {
            Title = CRevString.localStr(67204, "Link spaces to switchboard");
            SizeToContent = SizeToContent.Height;
            Width = 320;
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(switchBoards);
            panel.Children.Add(okButton);
            Content = panel;
            // The view model is the data context once the window is shown.
            Loaded += (s, e) => switchBoards.ItemsSource = (DataContext as LinkSpacesToSwitchboardsVM)?.SwitchBoards;
            okButton.Click += (s, e) =>
            {
                var vm = DataContext as LinkSpacesToSwitchboardsVM;
                if (vm == null || !vm.OkButtonClickedCmd.CanExecute(null))
                    return;
                vm.OkButtonClickedCmd.Execute(null);
                OkClicked();
            };
        }
    }
}
