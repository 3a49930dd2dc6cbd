/*
 * Exposes two ICommand dependency properties, so a hosting view can bind commands for radiator
 * selection and for getting a space value into the control's markup. The code-behind itself never
 * runs either command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.UserControls
{
  public partial class RadiatorOptionsUC : UserControl
  {
    /// <summary>
    /// No metadata is given, so both commands are null until they are bound or set.
    /// </summary>
    public static readonly DependencyProperty RadiatorSelectionCommandProperty =
      DependencyProperty.Register("RadiatorSelectionCommand", typeof(ICommand), typeof(RadiatorOptionsUC));

    public static readonly DependencyProperty GetSpaceValueCommandProperty = DependencyProperty.Register(
      "GetSpaceValueCommand", typeof(ICommand), typeof(RadiatorOptionsUC));

    public RadiatorOptionsUC()
    {
      InitializeComponent();
    }

    public ICommand RadiatorSelectionCommand
    {
      get { return (ICommand)GetValue(RadiatorSelectionCommandProperty); }
      set { SetValue(RadiatorSelectionCommandProperty, value); }
    }

    public ICommand GetSpaceValueCommand
    {
      get { return (ICommand)GetValue(GetSpaceValueCommandProperty); }
      set { SetValue(GetSpaceValueCommandProperty, value); }
    }
  }
}
