// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Window, the base of the dialogs.
// No one sits at the screen: a modal dialog raises ContentRendered, where a progress dialog does its work and
// closes itself with its result; a dialog that waits for the user is answered from Answers, filled the way the
// host runner fills its picks (true for OK, false for Cancel); with no answer left it is closed, as its close box does.
using System.Collections.Generic;
using System.Windows.Controls;

namespace System.Windows
{
    public class Window : ContentControl
    {
        public static readonly Queue<bool?> Answers = new Queue<bool?>();

        public string Title { get; set; }
        public SizeToContent SizeToContent { get; set; }
        public WindowStartupLocation WindowStartupLocation { get; set; }
        public bool? DialogResult { get; set; }
        public Window Owner { get; set; }
        public bool IsVisible { get; private set; }
        public double Top { get; set; }
        public double Left { get; set; }
        public bool ShowInTaskbar { get; set; } = true;
        public event ComponentModel.CancelEventHandler Closing;
        public event EventHandler ContentRendered;
        public event EventHandler Closed;

        public bool? ShowDialog()
        {
            DialogResult = null;
            ContentRendered?.Invoke(this, EventArgs.Empty);
            if (DialogResult == null)
                DialogResult = Answers.Count > 0 ? Answers.Dequeue() : false;
            Console.WriteLine("dialog: " + (Title ?? GetType().Name) + ": " + (DialogResult == true ? "OK" : "Cancel"));
            Closed?.Invoke(this, EventArgs.Empty);
            return DialogResult;
        }

        public void Show()
        {
            IsVisible = true;
            Application.Current.Windows.Add(this);
        }

        public void Hide() => IsVisible = false;

        public bool Activate() => IsVisible;

        public void Close()
        {
            var closing = new ComponentModel.CancelEventArgs();
            Closing?.Invoke(this, closing);
            if (closing.Cancel) return;
            IsVisible = false;
            Application.Current.Windows.Remove(this);
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
