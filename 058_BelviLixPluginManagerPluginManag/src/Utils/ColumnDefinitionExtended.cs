/*
 * Adds a bindable Visible flag to a grid column. Hiding the column coerces its Width to zero, and
 * showing it again restores the width set in markup or code. The static constructor links the two
 * properties: a change to Visible re-runs the Width coercion.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
  public class ColumnDefinitionExtended : ColumnDefinition
  {
    static ColumnDefinitionExtended()
    {
      VisibleProperty = DependencyProperty.Register(
        "Visible",
        typeof(bool),
        typeof(ColumnDefinitionExtended),
        new PropertyMetadata(true, OnVisibleChanged));

      // The default width stays one star, and every Width value is passed through CoerceWidth.
      WidthProperty.OverrideMetadata(
        typeof(ColumnDefinitionExtended),
        new FrameworkPropertyMetadata(
          new GridLength(1, GridUnitType.Star),
          null,
          new CoerceValueCallback(CoerceWidth)));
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
      // Re-coercing makes WPF apply CoerceWidth again to the stored base width, which it keeps
      // even while the column is hidden.
      obj.CoerceValue(WidthProperty);
    }

    private static object CoerceWidth(DependencyObject obj, object objectValue)
    {
      ColumnDefinitionExtended rd = (ColumnDefinitionExtended)obj;

      // For example, a 2* column shows as 0 while hidden and as 2* again when made visible.
      return rd.Visible ? objectValue : new GridLength(0);
    }
  }
}
