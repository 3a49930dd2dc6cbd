/*
 * Concrete progress bar that shows a ProgressBarDlg on the dialog thread created by
 * ProgressBarBase and passes its own cancel button caption to the dialog.
 */
using System.Globalization;
using System.Windows.Forms;

namespace Welvidor.BelviLix.Common.Utility.UI.ProgressBar
{
    public class ProgressBar : ProgressBarBase
    {
        private string cancelButtonText;

        public ProgressBar(IWin32Window parentWnd) : base(parentWnd)
        {
        }

        public ProgressBar(IWin32Window parentWnd, CultureInfo cultureInfo) : base(parentWnd, cultureInfo)
        {
        }

        public string CancelButtonText
        {
            get => cancelButtonText;
            set => cancelButtonText = value;
        }

        protected override void ShowDialog(IWin32Window parentWnd, Config config, Data data, System.Action<object> onDialogStarted)
        {
            var dlg = new ProgressBarDlg(config, data, onDialogStarted);

            // Must be set before Init, because InitDialog reads it when it creates the cancel
            // button; a null value gives the caption Cancel. ShowDialog then blocks this thread
            // until the dialog closes.
            dlg.CancelButtonText = CancelButtonText;
            dlg.Init();
            dlg.ShowDialog(parentWnd);
        }
    }
}
