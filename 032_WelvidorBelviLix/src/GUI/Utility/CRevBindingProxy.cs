/*
 * A Freezable that holds one object in its Data dependency property, null by default;
 * CreateInstanceCore gives WPF a new empty proxy whenever it needs a fresh instance, such as when
 * cloning.
 */
using System.Windows;

namespace Welvidor.BelviLix.GUI.Utility
{
  public class CRevBindingProxy : Freezable
  {
    public static readonly DependencyProperty DataProperty =
        DependencyProperty.Register("Data", typeof(object), typeof(CRevBindingProxy), new UIPropertyMetadata(null));

    public object Data
    {
      get { return GetValue(DataProperty); }
      set { SetValue(DataProperty, value); }
    }

    protected override Freezable CreateInstanceCore()
    {
      return new CRevBindingProxy();
    }
  }
}
