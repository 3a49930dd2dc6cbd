using System.Windows.Controls;

namespace ConfigurationFileManager.Views
{
  /// <summary>
  /// Interaction logic for EmptyWndContainer.xaml
  /// </summary>
  public partial class EmptyWndContainer : UserControl
  {
    /// <summary>
    /// Blank view with only an empty grid and no logic.
    /// </summary>
    public EmptyWndContainer ()
    {
      InitializeComponent();
    }
  }
}
