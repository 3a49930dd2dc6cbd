/*
 * Starts or stops a spinner animation from the bool Running dependency property: each change runs
 * a callback that begins or stops the storyboard kept in the control's resources under
 * spinAnimation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Welvidor.BelviLix.GUI.UserControls
{
  /// <summary>
  /// Interaction logic for ProgressSpinnerUC.xaml
  /// </summary>
  public partial class ProgressSpinnerUC : UserControl
  {
    /// <summary>
    /// The default is false, so the animation stays idle until Running is first set to true, and
    /// setting the same value again fires no callback.
    /// </summary>
    public static readonly DependencyProperty RunningProperty = DependencyProperty.Register("Running",
      typeof(bool), typeof(ProgressSpinnerUC), new PropertyMetadata(false,
        new PropertyChangedCallback(OnRunningChanged)));

    public ProgressSpinnerUC()
    {
      InitializeComponent();
    }

    public bool Running
    {
      get { return (bool)GetValue(RunningProperty); }
      set { SetValue(RunningProperty, value); }
    }

    protected static void OnRunningChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
    {
      var control = s as ProgressSpinnerUC;
      var sb = control.Resources["spinAnimation"] as Storyboard;
      if ((bool)e.NewValue)
        sb.Begin();
      else sb.Stop();
    }
  }
}
