/*
 * Tree view control whose constructor sets its DataContext to the shared CSolarTreeVM.Instance, so
 * every instance binds to the same view model.
 */
using System.Windows.Controls;
using System.Windows;

using ConfigurationFileManager.ViewModels.Solar;


namespace ConfigurationFileManager.Views.Solar
{
  /// <summary>
  /// Interaction logic for SolarTreeView.xaml
  /// </summary>
  public partial class SolarTreeView : UserControl
  {
    public SolarTreeView ()
    {
      InitializeComponent();

      this.DataContext = CSolarTreeVM.Instance;
    }
  }
}
