/*
 * Gives the filter text box placeholder behaviour: its first text is stored as the default, drawn
 * in a gray style, cleared when the box gets focus and restored when it is left empty. Styles are
 * looked up in application-wide resources.
 */
using System.Windows;
using System.Windows.Controls;

using ConfigurationFileManager.ViewModels;


namespace ConfigurationFileManager.Views.Solar {
  /// <summary>
  /// Interaction logic for SolarWndContainer.xaml
  /// </summary>
  public partial class SolarWndContainer : UserControl {
    /// <summary>
    /// Null until the first TextChanged event captures the box's starting text.
    /// </summary>
    private string defaultSrchText;

    public SolarWndContainer () {
      InitializeComponent ();
    }

    private void OnFilterTextBoxTextChanged ( object sender, TextChangedEventArgs e ) {
      if (defaultSrchText == null)
        defaultSrchText = this.filterTextBox.Text;

      // Any text other than the placeholder, including the empty string, gets the normal style.
      if (this.filterTextBox.Text == defaultSrchText)
        this.filterTextBox.Style = Application.Current.Resources[@"graySearchBox"] as Style;
      else
        this.filterTextBox.Style = Application.Current.Resources[@"normalSearchBox"] as Style;
    }

    private void OnFilterTextBoxLostFocus ( object sender, RoutedEventArgs e ) {
      if (filterTextBox.Text.Length == 0)
        filterTextBox.Text = defaultSrchText;
    }

    private void OnFilterTextBoxGotFocus ( object sender, RoutedEventArgs e ) {
      if (filterTextBox.Text == defaultSrchText)
        filterTextBox.Text = string.Empty;
    }
  }
}
