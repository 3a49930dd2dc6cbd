// Stand-in for WPF (PresentationFramework, not in Mono): Microsoft.Win32.FileDialog, a file chooser. No one sits at the
// screen: the user's choice is the next of FileNames (a file typed and Open pressed), else the next of the windows'
// Answers (the runner's --dialog: ok keeps the file name set before, cancel cancels); with neither left it is closed
// as cancelled. A chosen file that must exist and does not is not taken (the dialog stays: cancelled here).
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Win32
{
    public abstract class FileDialog : CommonDialog
    {
        public static readonly Queue<string> FileNames = new Queue<string>();

        public string Title { get; set; }
        public string Filter { get; set; }
        public bool CheckFileExists { get; set; }
        public string FileName { get; set; } = string.Empty;

        protected override bool RunDialog(System.IntPtr hwndOwner)
        {
            bool ok;
            if (FileNames.Count > 0)
            {
                FileName = FileNames.Dequeue();
                ok = true;
            }
            else
                ok = System.Windows.Window.Answers.Count > 0 && System.Windows.Window.Answers.Dequeue() == true;
            ok = ok && !string.IsNullOrEmpty(FileName) && (!CheckFileExists || File.Exists(FileName));
            System.Console.WriteLine("file dialog: " + (Title ?? GetType().Name) + ": " + (ok ? FileName : "Cancel"));
            return ok;
        }
    }
}
