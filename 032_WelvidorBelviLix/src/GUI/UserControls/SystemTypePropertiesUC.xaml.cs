using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary> Usercontrol for viewing and setting the type of a device and the systems that type can be inserted into. </summary>
  public partial class SystemTypePropertiesUC : UserControl
  {
    /// <summary>
    /// Layout lives entirely in the XAML; the code behind only loads it.
    /// </summary>
    public SystemTypePropertiesUC()
    {
      InitializeComponent();
    }
  }
}
