// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Window, the base of the dialogs. No one
// sits at the screen: ShowDialog shows the window (its title goes to the console), raises ContentRendered, and
// returns the DialogResult that the window's own code set meanwhile (null when nothing closed it).
namespace System.Windows
{
    public class Window : System.Windows.Controls.ContentControl
    {
        private bool showingAsDialog;
        private bool? dialogResult;

        public string Title { get; set; }
        public SizeToContent SizeToContent { get; set; }
        public WindowStartupLocation WindowStartupLocation { get; set; }
        public event EventHandler ContentRendered;

        public bool? DialogResult
        {
            get => dialogResult;
            set
            {
                if (!showingAsDialog) throw new InvalidOperationException("DialogResult can be set only after Window is created and shown as dialog.");
                dialogResult = value;
            }
        }

        public bool? ShowDialog()
        {
            Console.WriteLine("window: " + Title);
            showingAsDialog = true;
            dialogResult = null;
            try
            {
                ContentRendered?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                showingAsDialog = false;
            }
            return dialogResult;
        }
    }
}
