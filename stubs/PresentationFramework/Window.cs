// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Window, the base of the dialogs.
// No one sits at the screen: a modal dialog is shown (Loaded), then raises ContentRendered, where a progress dialog
// does its work and closes itself with its result; a dialog that waits for the user is answered, the way the host
// runner fills its picks, first from UserActions (the user's steps on the window and its view model: values set, OK
// or Cancel pressed), else from Answers (true for OK, false for Cancel); with no answer left it is closed, as its
// close box does. A dialog shows while it renders: one that its content closes or hides then (a browser page done)
// takes no answer. OK presses the dialog's default button where it has one.
// A modeless window (Show) gets the user's steps while the host waits on a pick with none left (UserTurn).
using System.Collections.Generic;
using System.Windows.Controls;

namespace System.Windows
{
    public class Window : ContentControl
    {
        public static readonly Queue<bool?> Answers = new Queue<bool?>();

        public static readonly Queue<Action<Window>> UserActions = new Queue<Action<Window>>();

        /// <summary>A window is one of the application's from when it is made (as in WPF) until it is closed.</summary>
        public Window() { Application.Current.Windows.Add(this); }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Window));
        public string Title { get; set; }
        public SizeToContent SizeToContent { get; set; }
        public WindowStartupLocation WindowStartupLocation { get; set; }
        public WindowState WindowState { get; set; }
        public bool? DialogResult { get; set; }
        public Window Owner { get; set; }
        public bool IsActive => IsVisible;
        public double Left { get; set; }
        public double Top { get; set; }
        public bool ShowInTaskbar { get; set; } = true;
        public event EventHandler ContentRendered;
        public event System.ComponentModel.CancelEventHandler Closing;
        public event EventHandler Closed;

        public bool? ShowDialog()
        {
            DialogResult = null;
            closed = false;
            IsVisible = true;
            RaiseLoaded();
            ContentRendered?.Invoke(this, EventArgs.Empty);
            if (DialogResult == null && IsVisible && UserActions.Count > 0)
                UserActions.Dequeue()(this);
            if (DialogResult == null && IsVisible && Answers.Count > 0)
            {
                bool? answer = Answers.Dequeue();
                // OK is the dialog's default button where it has one (Enter presses it: its handler decides and closes
                // the dialog); where its handler leaves the dialog open, it is closed as its close box does
                Button ok = answer == true ? DefaultButton() : null;
                ok?.Press();
                if (DialogResult == null)
                    DialogResult = ok == null ? answer : false;
            }
            if (DialogResult == null)
                DialogResult = false;
            IsVisible = false;
            Application.Current.Windows.Remove(this);
            Console.WriteLine("dialog: " + (Title ?? GetType().Name) + ": " + (DialogResult == true ? "OK" : "Cancel"));
            if (!closed)
                OnClosed(EventArgs.Empty);
            return DialogResult;
        }

        private bool closed;

        /// <summary>
        /// The window's named button marked IsDefault (a view's named parts are its fields, as XAML makes them), else the one
        /// in its content (a window built in code).
        /// </summary>
        private Button DefaultButton()
        {
            for (Type t = GetType(); t != typeof(Window); t = t.BaseType)
                foreach (var field in t.GetFields(Reflection.BindingFlags.Instance | Reflection.BindingFlags.Public | Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.DeclaredOnly))
                    if (field.GetValue(this) is Button button && button.IsDefault)
                        return button;
            return DefaultButtonIn(Content);
        }

        private static Button DefaultButtonIn(object element)
        {
            if (element is Button button)
                return button.IsDefault ? button : null;
            if (element is Panel panel)
                foreach (UIElement child in panel.Children)
                    if (DefaultButtonIn(child) is Button found)
                        return found;
            return element is ContentControl control ? DefaultButtonIn(control.Content) : null;
        }

        public void Show()
        {
            IsVisible = true;
            Application.Current.Windows.Add(this);
            RaiseLoaded();
        }

        public void Hide() => IsVisible = false;

        /// <summary>
        /// The user's turn at the modeless window shown last and still visible (the host waits on a pick): the next of
        /// UserActions on it, else its close box; false when no such window is open.
        /// </summary>
        public static bool UserTurn()
        {
            Window window = null;
            foreach (Window open in Application.Current.Windows)
                if (open.IsVisible) window = open;
            if (window == null) return false;
            if (UserActions.Count > 0) UserActions.Dequeue()(window);
            else window.Close();
            return true;
        }

        public bool Activate() => IsVisible;

        public void Close()
        {
            var closing = new System.ComponentModel.CancelEventArgs();
            Closing?.Invoke(this, closing);
            if (closing.Cancel) return;
            IsVisible = false;
            Application.Current.Windows.Remove(this);
            closed = true;
            OnClosed(EventArgs.Empty);
        }

        /// <summary>Raises Closed; a window that overrides it calls it.</summary>
        protected virtual void OnClosed(EventArgs e) => Closed?.Invoke(this, e);
    }
}
