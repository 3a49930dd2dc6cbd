/*
 * Code-behind that only loads the report control's markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
  public partial class ReportUC : UserControl
  {
    public ReportUC()
    {
      InitializeComponent();
    }
  }
}
