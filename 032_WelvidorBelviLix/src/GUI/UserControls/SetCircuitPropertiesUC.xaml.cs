/*
 * Code-behind for the circuit properties control that only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for SetCircuitPropertiesUC.xaml
  /// </summary>
  public partial class SetCircuitPropertiesUC : UserControl
  {
    public SetCircuitPropertiesUC()
    {
      InitializeComponent();
    }
  }
}
