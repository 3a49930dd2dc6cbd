/*
 * Starts the progress dialog, updates it and stops it, checking through Application.OpenForms that
 * a ProgressBarDlg titled with the first Start argument is open while running and gone after Stop.
 */
using System.Linq;
using System.Windows.Forms;
using Welvidor.BelviLix.Common.Utility.UI.ProgressBar;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class ProgressBarTests
    {
        [Fact]
        public void The_progress_dialog_shows_on_its_own_thread_until_stopped()
        {
            using (var progress = new Welvidor.BelviLix.Common.Utility.UI.ProgressBar.ProgressBar(null))
            {
                progress.Start("Copying", "Working", 0, 10, 0, true);
                progress.Update(5, "Half way");
                Assert.Contains(Application.OpenForms.Cast<Form>().ToList(), f => f is ProgressBarDlg && f.Text == "Copying");
                // No cancel was requested, so IsCancel stays false.
                Assert.False(progress.IsCancel());

                progress.Stop();
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>().ToList(), f => f is ProgressBarDlg);
            }
        }
    }
}
