using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ConfigurationFileManager.Views {
  /// <summary>
  /// Interaction logic for GenericToolBarButtons.xaml
  /// </summary>
  public partial class GenericToolBarButtons : UserControl {
    /// <summary>
    /// Clicking a button that has a ContextMenu opens that menu below the button, even if the menu
    /// was disabled.
    /// </summary>
    public GenericToolBarButtons () {
      InitializeComponent ();
    }

    // cứ click cái nút là nó show cái contextmenu hiện ra ngay trước cái nút nằm ở dưới
    private void Button_Click ( object sender, RoutedEventArgs e ) {
      (sender as Button).ContextMenu.IsEnabled = true;
      (sender as Button).ContextMenu.PlacementTarget = (sender as Button);
      (sender as Button).ContextMenu.Placement = PlacementMode.Bottom;
      (sender as Button).ContextMenu.IsOpen = true;
    }
  }
}
