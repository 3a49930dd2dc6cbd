using System.Windows.Controls;
using RenriRix.Controls;
using RenriRix.ViewModels;

namespace RenriRix.Views
{
    /// <summary>
    /// The page showing the progress of a multi-insert: a gauge and the product rows.
    /// </summary>
    public class MultiInsertView : Page
    {
        public MultiInsertView()
        {
            ViewModel = new MultiInsertViewModel(Dispatcher);
            DataContext = ViewModel;
            var panel = new StackPanel();
            panel.Children.Add(new MultiInsertGaugeMeter());
            panel.Children.Add(new ItemsControl { ItemsSource = ViewModel.Products });
            Content = panel;
        }

        public MultiInsertViewModel ViewModel { get; }
    }
}
