/*
 * Adds a bindable Visible flag to a grid row. Hiding the row coerces its Height to zero, and
 * showing it again restores the height set in markup or code. The static constructor links the
 * two: a change to Visible re-runs the Height coercion.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
  public class RowDefinitionExtended : RowDefinition
  {
    static RowDefinitionExtended()
    {
      VisibleProperty = DependencyProperty.Register(
        "Visible",
        typeof(bool),
        typeof(RowDefinitionExtended),
        new PropertyMetadata(true, OnVisibleChanged));

      // The default height stays one star, and every Height value is passed through CoerceHeight.
      HeightProperty.OverrideMetadata(
        typeof(RowDefinitionExtended),
        new FrameworkPropertyMetadata(
          new GridLength(1, GridUnitType.Star),
          null,
          new CoerceValueCallback(CoerceHeight)));
    }

    public static DependencyProperty VisibleProperty { get; set; }

    public bool Visible
    {
      get { return (bool)GetValue(VisibleProperty); }
      set { SetValue(VisibleProperty, value); }
    }

    public static void SetVisible(DependencyObject obj, bool visibilityValue)
    {
      obj.SetValue(VisibleProperty, visibilityValue);
    }

    public static bool GetVisible(DependencyObject obj)
    {
      return (bool)obj.GetValue(VisibleProperty);
    }

    private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      // Re-coercing makes WPF apply CoerceHeight again to the stored base height, which it keeps
      // while the row is hidden.
      obj.CoerceValue(HeightProperty);
    }

    private static object CoerceHeight(DependencyObject obj, object objectValue)
    {
      RowDefinitionExtended rd = (RowDefinitionExtended)obj;

      // For example, an Auto row shows as 0 while hidden and as Auto again when made visible.
      return rd.Visible ? objectValue : new GridLength(0);
    }
  }
}
