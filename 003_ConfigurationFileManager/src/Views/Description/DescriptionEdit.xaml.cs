/*
 * Code-behind for a dialog window that is kept at normal size, reports acceptance through
 * DialogResult and puts keyboard focus on codeField once it has loaded.
 */
using System.Windows;



namespace ConfigurationFileManager.Views.Description
{
  /// <summary>
  /// Interaction logic for DescriptionEdit.xaml
  /// </summary>
  public partial class DescriptionEdit : Window
  {
    public DescriptionEdit()
    {
      InitializeComponent();
    }


    /// <summary>
    /// Maximize and minimize are undone at once by setting the state back to Normal, and the base
    /// handler is skipped for those two states.
    /// </summary>
    protected override void OnStateChanged(System.EventArgs e)
    {
      if (WindowState == WindowState.Maximized)
      {
        WindowState = WindowState.Normal;
        return;
      }

      if (WindowState == WindowState.Minimized)
      {
        WindowState = WindowState.Normal;
        return;
      }

      base.OnStateChanged(e);
    }

    private void OKBtn_Click(object sender, RoutedEventArgs e)
    {
      // A true DialogResult is what ShowDialog hands back to the caller.
      DialogResult = true;
      Close();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      this.codeField.Focus();
    }
  }
}
