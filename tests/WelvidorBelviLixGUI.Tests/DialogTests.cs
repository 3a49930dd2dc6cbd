/*
 * Drives dialog view models directly through their properties and commands, the way their windows
 * would. OK commands are checked against IsOpen and the input. Closing is checked by IsOpen
 * turning false and by the resulting DialogResult or result property. Texts.Load fills the
 * localized texts that LocalString and the dialog titles read, so the tests that need those texts
 * call it first.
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
            Texts.Load();
            // The stored text for this id differs from the default passed in, which shows that the
            // lookup wins over the default.
            Assert.Equal("Rename", LocalString.Get(62936, "Edit"));
            Assert.Equal("Close", LocalString.Get(62937, "Close"));
            // Id 0 with a null default gives an empty string, not null.
            Assert.Equal(string.Empty, LocalString.Get(0, null));
        }

        [Fact]
        public void InputDialogAllowsOkOnlyWhileOpenWithAValue()
        {
            var dlg = new CRevStringInputDlgVM { InputValue1 = "DN 50" };
            // Even with a value entered, OK stays refused until the dialog is open.
            Assert.False(dlg.OKCloseCommand.CanExecute(null));

            dlg.IsOpen = true;
            Assert.True(dlg.OKCloseCommand.CanExecute(null));
            dlg.InputValue1 = string.Empty;
            Assert.False(dlg.OKCloseCommand.CanExecute(null));
        }

        [Fact]
        public void ValueEditDialogRefusesADuplicateAndTakesANewValue()
        {
            Texts.Load();
            // The validator treats "Pump" as already taken, so it is the only value refused.
            var dlg = new CRevStringValueEditDlgVM((text, isEdit) => text != "Pump");
            dlg.IsEdit = false;
            Assert.Equal("New value", dlg.Tittle);
            dlg.IsOpen = true;

            // A value of only spaces counts as empty.
            dlg.InputValue1 = "   ";
            Assert.False(dlg.OKCloseCommand.CanExecute(null));
            dlg.InputValue1 = "Pump";
            dlg.OKCloseCommand.Execute(null);
            // A refused value keeps the dialog open so the user can retype.
            Assert.True(dlg.IsOpen);

            dlg.InputValue1 = "Valve";
            dlg.OKCloseCommand.Execute(null);
            Assert.False(dlg.IsOpen);
            // An accepted value closes the dialog with DialogResult 1.
            Assert.Equal(1, dlg.DialogResult);
        }

        [Fact]
        public void MessageBoxReportsOkOnlyAfterOk()
        {
            var box = new CRevMessageBoxVM { Message = "Saved", IsOpen = true };
            // Closing without OK leaves IsDialogResultOK false; the box is then reopened to try
            // OK.
            box.CloseCommand.Execute(null);
            Assert.False(box.IsDialogResultOK);

            box.IsOpen = true;
            box.OKCloseCommand.Execute(null);
            Assert.True(box.IsDialogResultOK);
        }

        [Fact]
        public void AnswerDialogsHandBackTheButtonPressed()
        {
            var yesNoAll = new CRevYesNoAllDlgVM { IsOpen = true };
            // The pressed answer is passed as the command parameter and becomes Result.
            yesNoAll.ResultCommand.Execute(CRevYesNoAllDlgVMResult.NoToAll);
            Assert.Equal(CRevYesNoAllDlgVMResult.NoToAll, yesNoAll.Result);
            Assert.False(yesNoAll.IsOpen);

            var custom = new CustomMessageBoxVM(new System.Collections.Generic.List<string> { "Replace", "Skip", "Cancel" }) { IsOpen = true };
            // -1 means no button has been pressed yet.
            Assert.Equal(-1, custom.SelectedButton);
            // The button's text is passed, and its index in the list (1 for "Skip") becomes both
            // SelectedButton and DialogResult.
            custom.ButtonCommand.Execute("Skip");
            Assert.Equal(1, custom.SelectedButton);
            Assert.Equal(1, custom.DialogResult);
        }

        [Fact]
        public void HeightWindowAcceptsOnlyHeightsInItsRange()
        {
            // The constructor text is the error shown for a height outside the range, as the error
            // lookup reads back.
            var vm = new CRevHeighWindowVM("10 ... 20") { HeightMin = 10, HeightMax = 20 };

            vm.HeightInput.Text = "25";
            Assert.False(vm.IsOKAllowed);
            Assert.Equal("10 ... 20", ((System.ComponentModel.IDataErrorInfo)vm.HeightInput)["Text"]);

            // 20 equals HeightMax, so the upper bound is inclusive.
            vm.HeightInput.Text = "20";
            Assert.True(vm.IsOKAllowed);
            Assert.Equal(20, vm.HeightInput.Value);

            vm.InterruptCommand.Execute(null);
            Assert.True(vm.Interrupted);
        }
    }
}
