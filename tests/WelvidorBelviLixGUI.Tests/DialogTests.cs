/*
 * Dialog view models are driven here without any window: each test sets properties, runs commands
 * and then checks IsOpen, DialogResult or CanExecute. Tests that compare translated text call
 * Texts.Load first. The last test hands a progress dialog a task that has already ended. A custom
 * SynchronizationContext and an inline TaskScheduler make it run in a fixed order, so the test
 * itself decides when the posted UI work runs.
 */
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace WelvidorBelviLixGUI.Tests
{
    public class DialogTests
    {
        [Fact]
        public void LocalStringFindsTextsByIdAndFallsBackToTheDefault()
        {
            // Lookups read the loaded texts. Texts.Load keeps the first call's setup, so calling
            // it in several tests does no harm.
            Texts.Load();
            // Id 62936 is found, so its text "Rename" replaces the default "Edit".
            Assert.Equal("Rename", LocalString.Get(62936, "Edit"));
            Assert.Equal("Close", LocalString.Get(62937, "Close"));
            // With id 0 and a null default, the result is an empty string rather than null.
            Assert.Equal(string.Empty, LocalString.Get(0, null));
        }

        [Fact]
        public void InputDialogAllowsOkOnlyWhileOpenWithAValue()
        {
            var dlg = new CRevStringInputDlgVM { InputValue1 = "DN 50" };
            // A new dialog is not open, so OK stays disabled even though a value is set.
            Assert.False(dlg.OKCloseCommand.CanExecute(null));

            dlg.IsOpen = true;
            Assert.True(dlg.OKCloseCommand.CanExecute(null));
            // Emptying the value disables OK again while the dialog is open.
            dlg.InputValue1 = string.Empty;
            Assert.False(dlg.OKCloseCommand.CanExecute(null));
        }

        [Fact]
        public void ValueEditDialogRefusesADuplicateAndTakesANewValue()
        {
            Texts.Load();
            // The callback gets the text and the edit flag and refuses "Pump", which acts as a
            // value that already exists.
            var dlg = new CRevStringValueEditDlgVM((text, isEdit) => text != "Pump");
            dlg.IsEdit = false;
            // With IsEdit false, the title is the loaded "New value" text; the property name is
            // spelled as it stands.
            Assert.Equal("New value", dlg.Tittle);
            dlg.IsOpen = true;

            // A value made only of spaces counts as no value.
            dlg.InputValue1 = "   ";
            Assert.False(dlg.OKCloseCommand.CanExecute(null));
            dlg.InputValue1 = "Pump";
            // The command runs, but the callback refuses "Pump", so the dialog stays open.
            dlg.OKCloseCommand.Execute(null);
            Assert.True(dlg.IsOpen);

            dlg.InputValue1 = "Valve";
            dlg.OKCloseCommand.Execute(null);
            Assert.False(dlg.IsOpen);
            // An accepted value closes the dialog with result 1.
            Assert.Equal(1, dlg.DialogResult);
        }

        [Fact]
        public void MessageBoxReportsOkOnlyAfterOk()
        {
            var box = new CRevMessageBoxVM { Message = "Saved", IsOpen = true };
            // Closing without OK leaves IsDialogResultOK false.
            box.CloseCommand.Execute(null);
            Assert.False(box.IsDialogResultOK);

            // The box is opened again so that OK acts on an open box, just as Close did.
            box.IsOpen = true;
            box.OKCloseCommand.Execute(null);
            Assert.True(box.IsDialogResultOK);
        }

        [Fact]
        public void AnswerDialogsHandBackTheButtonPressed()
        {
            var yesNoAll = new CRevYesNoAllDlgVM { IsOpen = true };
            // The pressed answer comes in as the command parameter; it is stored in Result and the
            // dialog closes.
            yesNoAll.ResultCommand.Execute(CRevYesNoAllDlgVMResult.NoToAll);
            Assert.Equal(CRevYesNoAllDlgVMResult.NoToAll, yesNoAll.Result);
            Assert.False(yesNoAll.IsOpen);

            // SelectedButton is -1 until a button is pressed.
            var custom = new CustomMessageBoxVM(new System.Collections.Generic.List<string> { "Replace", "Skip", "Cancel" }) { IsOpen = true };
            Assert.Equal(-1, custom.SelectedButton);
            // The label's index in the list becomes the selection: "Skip" is index 1, and
            // DialogResult takes the same value.
            custom.ButtonCommand.Execute("Skip");
            Assert.Equal(1, custom.SelectedButton);
            Assert.Equal(1, custom.DialogResult);
        }

        [Fact]
        public void HeightWindowAcceptsOnlyHeightsInItsRange()
        {
            // The constructor text is returned as the error message for an out-of-range height.
            var vm = new CRevHeighWindowVM("10 ... 20") { HeightMin = 10, HeightMax = 20 };

            // 25 is above HeightMax 20, so OK is refused and the range text is shown as the error.
            vm.HeightInput.Text = "25";
            Assert.False(vm.IsOKAllowed);
            Assert.Equal("10 ... 20", ((System.ComponentModel.IDataErrorInfo)vm.HeightInput)["Text"]);

            // 20 equals HeightMax, so the upper bound is inclusive and the parsed Value becomes
            // 20.
            vm.HeightInput.Text = "20";
            Assert.True(vm.IsOKAllowed);
            Assert.Equal(20, vm.HeightInput.Value);

            vm.InterruptCommand.Execute(null);
            Assert.True(vm.Interrupted);
        }

        /// <summary>The UI thread's queue: what is posted to it runs when the thread gets to it.</summary>
        private sealed class UiQueue : System.Threading.SynchronizationContext
        {
            /// <summary>
            /// Posted callbacks are held here rather than run, so the test chooses when the "UI
            /// thread" gets to them.
            /// </summary>
            public readonly System.Collections.Generic.Queue<System.Action> Posted = new System.Collections.Generic.Queue<System.Action>();
            public override void Post(System.Threading.SendOrPostCallback d, object state) => Posted.Enqueue(() => d(state));
        }

        /// <summary>Runs a task at once where it is queued, as a free thread pool thread may.</summary>
        private sealed class AtOnce : System.Threading.Tasks.TaskScheduler
        {
            /// <summary>
            /// Running the task where it is queued makes StartNew's body finish on the test thread
            /// before Wait returns.
            /// </summary>
            protected override void QueueTask(System.Threading.Tasks.Task task) => TryExecuteTask(task);
            protected override bool TryExecuteTaskInline(System.Threading.Tasks.Task task, bool queued) => TryExecuteTask(task);
            protected override System.Collections.Generic.IEnumerable<System.Threading.Tasks.Task> GetScheduledTasks() => new System.Threading.Tasks.Task[0];
        }

        [Fact]
        public void ProgressDialogOfATaskThatHasAlreadyEndedClosesOnceOpen()
        {
            var dlg = new Welvidor.BelviLix.GUI.ViewModels.CRevProgressMsgBoxVM();
            var ui = new UiQueue();
            // The current context is saved so it can be restored below, keeping UiQueue out of
            // later tests.
            var previous = System.Threading.SynchronizationContext.Current;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // The context is set inside the task so that Show sees UiQueue as the current
                // context.
                System.Threading.SynchronizationContext.SetSynchronizationContext(ui);
                dlg.Show(System.Threading.Tasks.Task.CompletedTask, null);
            }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, new AtOnce()).Wait();
            System.Threading.SynchronizationContext.SetSynchronizationContext(previous);

            // the open dialog's UI thread runs its queue
            while (ui.Posted.Count > 0)
                ui.Posted.Dequeue()();
            // Once the queued work has run, the dialog is closed, even though its task ended
            // before Show was called.
            Assert.False(dlg.IsOpen);
        }
    }
}
