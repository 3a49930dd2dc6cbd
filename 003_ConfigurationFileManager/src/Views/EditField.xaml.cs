/*
 * User control around valueTextBox whose UpdateOnChange property decides when typed text reaches
 * the bound source: on every keystroke or only when the box loses focus. Changing the property
 * replaces the existing Text binding with a new one that keeps the same path, two-way mode and
 * data-error validation. Focus given to the control is passed on to the text box.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

using System.Windows;
using System.Windows.Controls.Primitives;


namespace ConfigurationFileManager.Views
{
  /// <summary>
  /// Interaction logic for EditField.xaml
  /// </summary>
  public partial class EditField : UserControl
  {
    public EditField()
    {
      InitializeComponent();
	}


    public bool UpdateOnChange
    {
      get { return (bool) GetValue(UpdateOnChangeProperty); }
      set { SetValue(UpdateOnChangeProperty, value); }
    }


    protected void OnGotFocus(object sender, RoutedEventArgs e)
    {
      this.valueTextBox.Focus();
    }


    /// <summary>
    /// Default false; since the callback runs only on a change, the binding written in XAML stays
    /// untouched until the property is set to a new value.
    /// </summary>
    public static readonly DependencyProperty UpdateOnChangeProperty =
      DependencyProperty.Register("UpdateOnChange",
                                  typeof ( bool ),
                                  typeof ( EditField ),
                                  new UIPropertyMetadata(false, OnUpdateOnChangePropertyChanged));

    private static void OnUpdateOnChangePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
      EditField ef = ( source as EditField );
      object target = ef.FindName("valueTextBox");

      // Nothing is rebuilt if the template has no element named valueTextBox.
      if (target == null) return;

      TextBox tb = target as TextBox;
      Binding origBinding = BindingOperations.GetBinding(tb, TextBox.TextProperty);

      // With no binding on Text there is no path to copy, so the text box is left as it is.
      if (origBinding == null) return;

      // Only Path is copied from the old binding; its other settings are not carried over.
      Binding newBinding = new Binding();
      newBinding.Path = origBinding.Path;
      newBinding.ValidatesOnDataErrors = true;
      newBinding.Mode = BindingMode.TwoWay;

      // NewValue is a boxed bool, so Equals(true) means keystroke updates; false means updates on
      // lost focus.
      if (e.NewValue.Equals(true))
        newBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
      else
        newBinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

      tb.SetBinding(TextBox.TextProperty, newBinding);
    }
  }
}
