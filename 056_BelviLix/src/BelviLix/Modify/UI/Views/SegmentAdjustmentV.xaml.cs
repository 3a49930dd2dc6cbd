/*
 * WPF window for segment adjustment that makes the Revit main window its owner, closes on Escape,
 * and hooks its native message loop for two custom stop messages. The native handle is created
 * before InitializeComponent so that the owner and the hook can be attached during construction.
 * When the pointer leaves, the window gives the foreground to the owner; when the pointer enters,
 * it takes focus back. On closing, it detaches its mouse handlers and tells the view model to
 * quit. A preview-input handler limits numeric text boxes to an optional minus sign followed by up
 * to nine digits with no leading zero.
 */
using BelviLix.Modify.UI.ViewModels;
using SelvaLin;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows;

namespace BelviLix.Modify.UI.Views
{
    public partial class SegmentAdjustmentV : Window
    {
        private nint ownerHandle;
        private nint handle;

        public SegmentAdjustmentV()
        {
            ownerHandle = User32._revit_window_handle;
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
            // EnsureHandle creates the HWND before the window is shown, which is what lets Owner
            // and HwndSource.FromHwnd work here.
            windowInteropHelper.EnsureHandle();

            handle = windowInteropHelper.Handle;
            windowInteropHelper.Owner = ownerHandle;

            InitializeComponent();

            ShowInTaskbar = false;

            PreviewKeyDown += HandleEsc;
            Closing += Window_Closing;
            MouseLeave += Window_MovseLeave;
            MouseEnter += Window_MoveseEnter;

            HwndSource source = HwndSource.FromHwnd(handle);
            source.AddHook(WndProc);
        }

        public nint Handle { get => handle; set => handle = value; }

        public nint OwnerHandle { get => ownerHandle; set => ownerHandle = value; }

        private nint WndProc(nint hWnd, int msg, nint wParam, nint lParam, ref bool handled)
        {
            // Both custom messages end by throwing out of the hook; the stop-command message
            // closes the window first. Any other message is marked unhandled and passes on.
            if (msg == User32.WM_DGREV_STOP_REVIT_SELECTION)
            {
                throw new System.Exception("StopRevitSelection");
            }
            else if (msg == User32.WM_DGREV_STOP_REVIT_COMMAND)
            {
                Close();
                throw new System.Exception("StopRevitCommand");
            }

            handled = false;
            return IntPtr.Zero;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Handlers are removed here so that later mouse events and closing do nothing further;
            // PreviewKeyDown stays attached.
            Closing -= Window_Closing;
            MouseLeave -= Window_MovseLeave;
            MouseEnter -= Window_MoveseEnter;

            if (DataContext != null)
            {
                var vm = DataContext as SegmentAdjustmentVM;

                if (vm != null)
                    vm.QuitView();
            }


        }

        private void Window_MovseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hands the foreground to the owner window, so keyboard input goes back to the host
            // while the pointer is outside.
            User32.SetForegroundWindow(OwnerHandle);
        }

        private void Window_MoveseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Focus();
        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Accepts an optional minus sign and then one to nine digits, the first being 1–9. For
            // example, '-42' and '123456789' pass, while '0', '012' and any ten-digit number fail.
            var myRegex = new Regex(@"^-?[1-9]\d{0,8}$");
            var currentText = (TextBox)sender;
            string standbyStr = currentText.Text;

            if (!string.IsNullOrEmpty(standbyStr))
            {
                //why does here use this strange condition? It is necessary for initial bit equels to zero
                //or when you select all the number and input new one
                if ((currentText.SelectionStart < standbyStr.Length)
                     && (currentText.SelectionLength <= standbyStr.Length)
                     && (currentText.SelectionLength > 0)
                     && (currentText.SelectionLength + currentText.SelectionStart <= standbyStr.Length)
                     && standbyStr.Length < 10)
                {
                    try
                    {
                        standbyStr = standbyStr.Remove(currentText.SelectionStart, currentText.SelectionLength);
                        standbyStr = standbyStr.Insert(currentText.SelectionStart, e.Text);
                    }
                    catch (Exception)
                    {
                        e.Handled = true;
                    }

                }
                else
                {
                    standbyStr = standbyStr + e.Text;
                }

            }
            else
            {
                standbyStr = e.Text;
            }

            // Cancels the keystroke when the predicted text fails the pattern. For example, typing
            // '0' into an empty box gives '0', which is rejected.
            e.Handled = !myRegex.IsMatch(standbyStr);
        }
    }
}
