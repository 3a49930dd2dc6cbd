// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Window, the base of the dialogs.
// No one sits at the screen: a modal dialog raises ContentRendered, where a progress dialog does its work and
// closes itself with its result; a dialog that waits for the user is answered from Answers, filled the way the
// host runner fills its picks (true for OK, false for Cancel); OK presses the dialog's default button where it has one;
// with no answer left it is closed, as its close box does.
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
        public double Left { get; set; }
        public double Top { get; set; }
        public event EventHandler ContentRendered;
        public event EventHandler Closed;

        public bool? ShowDialog()
        {
            DialogResult = null;
            closed = false;
            RaiseLoaded();
            ContentRendered?.Invoke(this, EventArgs.Empty);
            if (DialogResult == null && Answers.Count > 0)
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
            Console.WriteLine("dialog: " + (Title ?? GetType().Name) + ": " + (DialogResult == true ? "OK" : "Cancel"));
            if (!closed)
                Closed?.Invoke(this, EventArgs.Empty);
            return DialogResult;
        }

        private bool closed;

        /// <summary>The window's named button marked IsDefault (a view's named parts are its fields, as XAML makes them).</summary>
        private Button DefaultButton()
        {
            for (Type t = GetType(); t != typeof(Window); t = t.BaseType)
                foreach (var field in t.GetFields(Reflection.BindingFlags.Instance | Reflection.BindingFlags.Public | Reflection.BindingFlags.NonPublic | Reflection.BindingFlags.DeclaredOnly))
                    if (field.GetValue(this) is Button button && button.IsDefault)
                        return button;
            return null;
        }

        public void Show() => IsVisible = true;

        public void Hide() => IsVisible = false;

        public void Close()
        {
            IsVisible = false;
            closed = true;
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
