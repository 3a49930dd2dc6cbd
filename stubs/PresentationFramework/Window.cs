// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Window. No one sits at the screen: a dialog is
// answered by the next of the answers queued (a test's, as the runner's picks are), which gets the
// window with its view model and acts as the user would (sets values, presses OK); a dialog with no
// answer queued is closed by the user without OK.
using System.Collections.Generic;

namespace System.Windows
{
    public class Window : Controls.ContentControl
    {
        internal static readonly Queue<Action<Window>> Answers = new Queue<Action<Window>>();

        internal IntPtr ownerHandle;

        private bool? dialogResult;

        private bool modal;

        public event EventHandler Closed;

        public WindowStartupLocation WindowStartupLocation { get; set; }

        /// <summary>Setting it closes a modal window with that result.</summary>
        public bool? DialogResult
        {
            get => dialogResult;
            set
            {
                if (!modal) throw new InvalidOperationException("DialogResult can be set only after the window is shown as a dialog.");
                dialogResult = value;
                Close();
            }
        }

        public bool? ShowDialog()
        {
            modal = true;
            dialogResult = null;
            Open();
            if (IsVisible && Answers.Count > 0) Answers.Dequeue()(this);
            if (IsVisible) Close();
            modal = false;
            return dialogResult;
        }

        public void Show()
        {
            Open();
            if (Answers.Count > 0) Answers.Dequeue()(this);
        }

        public void Hide() => IsVisible = false;

        public void Close()
        {
            if (!IsVisible) return;
            IsVisible = false;
            Closed?.Invoke(this, EventArgs.Empty);
        }

        private void Open()
        {
            Console.WriteLine("window: " + GetType().Name + (DataContext == null ? "" : " over " + DataContext.GetType().Name));
            IsVisible = true;
            RaiseLoaded();
        }
    }
}
