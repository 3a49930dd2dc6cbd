/*
 * Code-behind for a tree item selection control that only loads its markup and adds no logic.
 */
using Welvidor.WPFAPI.Views.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for SelectTreeItemUC.xaml
  /// </summary>
  public partial class SelectTreeItemUC : UserControl
  {
    public SelectTreeItemUC()
    {
      InitializeComponent();
    }
  }
}
