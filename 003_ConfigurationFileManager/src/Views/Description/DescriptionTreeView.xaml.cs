using System.Windows.Controls;

using ConfigurationFileManager.ViewModels.Description;

namespace ConfigurationFileManager.Views.Description
{
  /// <summary>
  /// Interaction logic for DescriptionTreeView.xaml
  /// </summary>
  public partial class DescriptionTreeView : UserControl
  {
    public DescriptionTreeView()
    {
      InitializeComponent();

      // Like the solar tree view, it shows the one shared tree view model.
      this.DataContext = CDescriptionTreeVM.Instance;
    }
  }
}
