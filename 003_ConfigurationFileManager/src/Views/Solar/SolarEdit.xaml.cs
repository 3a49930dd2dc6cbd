/*
 * Code-behind for an edit view that moves keyboard focus to codeField once it has loaded.
 */
using System.Windows;
using System.Windows.Controls;



namespace ConfigurationFileManager.Views.Solar
{
  /// <summary>
  /// Interaction logic for SolarEdit.xaml
  /// </summary>
  public partial class SolarEdit : UserControl
  {
    public SolarEdit ()
    {
      InitializeComponent();
    }


    private void OnLoaded ( object sender, RoutedEventArgs e )
    {
      this.codeField.Focus();
    }
  }
}
