/*
 * Shows a modal message dialog owned by WindowManager.Instance.OwnerHandle, optionally with a
 * check box and a cancel button, and hands the outcome back to the caller. The three public Show
 * methods all go through one private Show. That method builds a CRevMessageBoxVM, binds the
 * window's IsOpen property two-way to it, and blocks in ShowDialog. When the bound IsOpen goes
 * from true to false, OnIsOpenChanged closes the window. The caller's result is then read from
 * IsDialogResultOK and DoNotShowAnymore on the same view model.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.GUI.Views
{
  /// <summary>
  /// Interaction logic for MessageBoxWindow.xaml
  /// </summary>
  public partial class MessageBoxWindow : Window
  {
    /// <summary>
    /// Defaults to true so the view model's initial true causes no change; only a true-to-false
    /// transition closes the window.
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(MessageBoxWindow), new PropertyMetadata(true, OnIsOpenChanged));
    public bool IsOpen
    {
      get { return (bool)GetValue(IsOpenProperty); }
      set { SetValue(IsOpenProperty, value); }
    }

    internal MessageBoxWindow()
    {
      InitializeComponent();
    }


    public static void Show(string message, string caption, MessageBoxImage image)
    {
      bool checkedValue;
      Show(message, caption, image, false, false, out checkedValue);
    }

    public static void ShowWithCheckBox(string message, string caption, MessageBoxImage image, out bool checkedValue)
    {
      Show(message, caption, image, true, false, out checkedValue);
    }

    public static bool ShowWithCheckBoxAndCancel(string message, string caption, MessageBoxImage image, out bool checkedValue)
    {
      return Show(message, caption, image, true, true, out checkedValue);
    }

    /// <summary>
    /// Returns true only for an OK result. checkedValue carries the check box state, except that a
    /// non-OK result forces it to false when a cancel button was shown.
    /// </summary>
    private static bool Show(string message, string caption, MessageBoxImage image, bool showCheckbox, bool showCancelButton, out bool checkedValue)
    {
      MessageBoxWindow win = new MessageBoxWindow();
      WindowInteropHelper helper = new WindowInteropHelper(win);
      helper.Owner = WindowManager.Instance.OwnerHandle;
      CRevMessageBoxVM vm = new CRevMessageBoxVM()
      {
        Message = message,
        Tittle = caption,
        CheckBoxVisible = showCheckbox,
        IsOpen = true,
        Image = image,
        CancelButtonVisible = showCancelButton
      };

      Binding binding = new Binding()
      {
        Path = new PropertyPath("IsOpen"),
        Mode = BindingMode.TwoWay
      };
      // The binding has no Source, so it resolves against DataContext, which is set to the view
      // model on the next line.
      win.SetBinding(MessageBoxWindow.IsOpenProperty, binding);
      win.DataContext = vm;
      using (new WindowCloseGuard(win))
      {
        win.ShowDialog();
      }
      if (vm.IsDialogResultOK)
      {
        checkedValue = vm.DoNotShowAnymore;
        return true;
      }
      else
      {
        // Example: cancelling a ShowWithCheckBoxAndCancel dialog yields false with checkedValue
        // false even if the box was ticked. Closing a ShowWithCheckBox dialog without OK still
        // passes the tick through.
        if (showCancelButton)
        {
          checkedValue = false;
        }
        else
        {
          checkedValue = vm.DoNotShowAnymore;
        }
      }
      return false;
    }

    private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The cast relies on the property being registered only on MessageBoxWindow, so d is the
      // window whose IsOpen changed.
      if ((bool)e.OldValue == true && (bool)e.NewValue == false)
      {
        Window window = d as Window;
        window.Close();
      }
    }
  }
}
