/*
 * Code-behind for a WindowBase window whose constructor only loads its markup.
 */
using System.Windows;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
  public partial class ParameterMergeConfigWindow : WindowBase
  {

    public ParameterMergeConfigWindow() : base()
    {
      InitializeComponent();
    }
  }
}
