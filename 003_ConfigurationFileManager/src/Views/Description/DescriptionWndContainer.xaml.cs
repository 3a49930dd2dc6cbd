/*
 * Gives the filter text box placeholder behaviour: the text it first shows becomes the default, is
 * drawn in a gray style, is cleared when the box gets focus and comes back when the box is left
 * empty.
 */
using System.Windows;
using System.Windows.Controls;

using ConfigurationFileManager.ViewModels;


namespace ConfigurationFileManager.Views.Description
{
  /// <summary>
  /// Interaction logic for DescriptionWndContainer.xaml
  /// </summary>
  public partial class DescriptionWndContainer : UserControl
  {
    /// <summary>
    /// Null until the first TextChanged event, which stores the box's text at that moment as the
    /// placeholder.
    /// </summary>
    private string defaultSrchText;

    public DescriptionWndContainer ()
    {
      InitializeComponent();
    }

    private void OnFilterTextBoxTextChanged ( object sender, TextChangedEventArgs e )
    {
      if (defaultSrchText == null) defaultSrchText = filterTextBox.Text;

      // Both styles come from this control's own Resources, and the cast gives null if an entry is
      // not a Style.
      if (filterTextBox.Text == defaultSrchText)
        filterTextBox.Style = Resources[@"graySearchBox"] as Style;
      else
        filterTextBox.Style = Resources[@"normalSearchBox"] as Style;
    }

    private void OnFilterTextBoxLostFocus ( object sender, RoutedEventArgs e )
    {
      if (filterTextBox.Text.Length == 0)
        filterTextBox.Text = defaultSrchText;
    }

    private void OnFilterTextBoxGotFocus ( object sender, RoutedEventArgs e )
    {
      if (filterTextBox.Text == defaultSrchText)
        filterTextBox.Text = string.Empty;
    }
  }
}
