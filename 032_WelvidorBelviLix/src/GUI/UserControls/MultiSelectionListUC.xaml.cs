/*
 * Code-behind for a multi-selection list control that only loads its markup and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.UserControls;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.UserControls
{
  public partial class MultiSelectionListUC : UserControl
  {
    public MultiSelectionListUC()
    {
      InitializeComponent();
    }
  }
}
