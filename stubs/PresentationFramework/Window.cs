// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Window, the base of the dialogs.
// No one sits at the screen: a modal dialog raises ContentRendered, where a progress dialog does its work and
// closes itself with its result; a dialog that waits for the user is answered from Answers, filled the way the
// host runner fills its picks (true for OK, false for Cancel); with no answer left it is closed, as its close box does.
// A dialog shows while it renders: one that its content closes or hides then (a browser page done) takes no answer.
// What the user does in a dialog before answering it (a button of its view pressed) comes from Actions, in order.
using System.Collections.Generic;
using System.Windows.Controls;

namespace System.Windows
{
    public class Window : ContentControl
    {
        public static readonly Queue<bool?> Answers = new Queue<bool?>();
        public static readonly Queue<Action<Window>> Actions = new Queue<Action<Window>>();

        public string Title { get; set; }
        public SizeToContent SizeToContent { get; set; }
        public WindowStartupLocation WindowStartupLocation { get; set; }
        public bool? DialogResult { get; set; }
        public Window Owner { get; set; }
        public bool IsActive => IsVisible;
        public event EventHandler ContentRendered;
        public event System.ComponentModel.CancelEventHandler Closing;
        public event EventHandler Closed;

        public bool? ShowDialog()
        {
            DialogResult = null;
            IsVisible = true;
            RaiseLoaded();
            ContentRendered?.Invoke(this, EventArgs.Empty);
            if (DialogResult == null && IsVisible && Actions.Count > 0)
                Actions.Dequeue()(this);
            if (DialogResult == null)
                DialogResult = !IsVisible ? false : Answers.Count > 0 ? Answers.Dequeue() : false;
            IsVisible = false;
            Console.WriteLine("dialog: " + (Title ?? GetType().Name) + ": " + (DialogResult == true ? "OK" : "Cancel"));
            Closed?.Invoke(this, EventArgs.Empty);
            return DialogResult;
        }

        public void Show() => IsVisible = true;

        public void Hide() => IsVisible = false;

        public void Close()
        {
            var closing = new System.ComponentModel.CancelEventArgs();
            Closing?.Invoke(this, closing);
            if (closing.Cancel) return;
            IsVisible = false;
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
