/*
 * xUnit tests that build each tool bar view model directly, type into its input fields through
 * Text as a user would, and then check Value, the error text read through IDataErrorInfo, and how
 * often the caller's callbacks ran. The cases cover a button bar that remembers the last button
 * pressed, a wire bar that reports only while open and valid, alignment edges that move together,
 * range-checked bend lengths, and a copy-branch bar that writes its angle into the caller's data
 * object.
 */
using System.ComponentModel;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Xunit;

namespace WelvidorBelviLixGUI.Tests
{
    public class ToolBarTests
    {
        [Fact]
        public void ToolBarRunsTheCallersCommandAndKeepsThePressedButton()
        {
            int runs = 0;
            var command = new RelayCommand(p => runs++);
            // The close button gets id -1, and the first assertion expects -1 before any button
            // has been pressed.
            var bar = new CRevToolBarVM("Selection mode", "RangeSelectionTemplate");
            bar.AddButton(new CRevToolBarButtonVM(1, command));
            bar.AddButton(new CRevToolBarButtonVM(2, command));
            bar.CloseButton = new CRevToolBarButtonVM(-1, command);
            Assert.Equal(-1, bar.SelectedButtonId());

            // Executing a button's Cmd runs the shared RelayCommand and marks that button as
            // selected, so runs is 1 and the selected id is 2.
            bar.ButtonById(2).Cmd.Execute(null);
            Assert.Equal(2, bar.SelectedButtonId());
            Assert.Equal(1, runs);

            // Pressing the close button brings the selected id back to -1, and ButtonById returns
            // null for 7, an id that was never added.
            bar.ButtonById(-1).Cmd.Execute(null);
            Assert.Equal(-1, bar.SelectedButtonId());
            Assert.Null(bar.ButtonById(7));
        }

        [Fact]
        public void WireToolBarReportsOnlyValidChangesWhileInUse()
        {
            int changes = 0;
            var bar = new CRevDrawWireToolBarVM("Wire", "DrawWireTemplate", () => changes++);
            // IsOpen is still false, so even this valid offset does not call the callback.
            bar.Offset.Text = "50";
            Assert.Equal(0, changes);

            bar.IsOpen = true;
            // 2000 is outside the offset range, and the error read for Text names the bounds as 1
            // ... 1000.
            bar.Offset.Text = "2000";
            Assert.Equal("1 ... 1000", ((IDataErrorInfo)bar.Offset)["Text"]);
            Assert.Equal(0, changes);

            // This valid angle still reports nothing while Offset holds the invalid 2000.
            bar.Angle.Text = "45";
            Assert.Equal(0, changes);

            // Putting a valid offset back gives exactly one report, and the angle typed while the
            // bar was invalid is kept as 45.
            bar.Offset.Text = "50";
            Assert.Equal(1, changes);
            Assert.Equal(45, bar.Angle.Value);
        }

        [Fact]
        public void AlignmentMovesTheOtherEdgesAroundTheLockedOne()
        {
            int updates = 0;
            // The space delegate sets vSpace to 50 and hSpace to 0 and returns true, and updates
            // counts calls of the second delegate.
            var vm = new CRevAlignmentVM((out int vSpace, out int hSpace) => { vSpace = 50; hSpace = 0; return true; },
                () => updates++, "whole millimetres");

            // With a centre of 100 and a space of 50, the top is 100 + 50 = 150 and the bottom is
            // 100 - 50 = 50.
            vm.CenterOffset.Text = "100";
            Assert.Equal(150, vm.TopOffset.Value);
            Assert.Equal(50, vm.BottomOffset.Value);

            // Moving the top to 300 shifts the other edges by the same 150, giving a centre of 250
            // and a bottom of 200, and each of the two accepted edits calls the update delegate
            // once.
            vm.TopOffset.Text = "300";
            Assert.Equal(250, vm.CenterOffset.Value);
            Assert.Equal(200, vm.BottomOffset.Value);
            Assert.Equal(2, updates);

            vm.BottomOffset.Text = "ten";
            Assert.False(vm.AllFieldsValid);
        }

        [Fact]
        public void AlignmentWithAbsoluteLevelsAndToleranceKeepsTheRelativeOffsets()
        {
            // This overload is built without an update delegate.
            var vm = new CRevAlignmentVM((out int vSpace, out int hSpace) => { vSpace = 50; hSpace = 0; return true; }, "whole millimetres");
            vm.CenterOffset.Text = "100";
            // Once absolute levels are allowed and Elevation is 3000, the centre reads 3000 + 100
            // = 3100 while ValueRelativeToOffset keeps 100.
            vm.IsAbsoluteHeightLevelsAllowed = true;
            vm.Elevation = 3000;
            vm.UseAbsoluteHeightLevels = true;
            Assert.Equal(3100, vm.CenterOffset.Value);
            Assert.Equal(100, vm.CenterOffset.ValueRelativeToOffset);

            // Aligning with 400 and AlignmentBottom puts the top at 3000 + 400 = 3400 and the
            // centre 50 lower at 3350.
            vm.SetEdgeAlignment(400, AlignmentTarget.AlignmentBottom);
            Assert.Equal(3400, vm.TopOffset.Value);
            Assert.Equal(3350, vm.CenterOffset.Value);

            // The tolerance replaces the earlier one instead of adding to it: after 5 and then 8,
            // the top is 3400 - 8 = 3392, not 3400 - 13.
            vm.OffsetTolerance.Text = "5";
            vm.OffsetTolerance.Text = "8";
            Assert.Equal(3392, vm.TopOffset.Value);
        }

        [Fact]
        public void BendChangerRefusesLengthsOutOfRange()
        {
            // The assertions show 100 as the starting length.
            var bar = new CRevBendChangerToolBarVM("Bends", "BendTemplate", 100, 50, "not a number");
            IDataErrorInfo length = bar.PipeLength;

            // 2 falls below the 3 ... 1000 range, so the error names those bounds and Value stays
            // at 100.
            bar.PipeLength.Text = "2";
            Assert.Equal("3 ... 1000", length["Text"]);
            Assert.Equal(100, bar.PipeLength.Value);

            // Text that cannot be parsed reports the message passed to the constructor instead.
            bar.PipeLength.Text = "x";
            Assert.Equal("not a number", length["Text"]);

            // 3, the lower bound itself, is accepted.
            bar.PipeLength.Text = "3";
            Assert.True(bar.PipeLength.IsValueValid);
            Assert.Equal(3, bar.PipeLength.Value);
        }

        [Fact]
        public void CopyBranchWritesTheEditedAngleBackForTheCaller()
        {
            // The test relies on 90 as the starting angle and on the flags that make IsMirror true
            // and IsAccuratePositionEnable false.
            var data = new CopyBranchData(90, true, false, true, false, false, false);
            var bar = new CRevToolBarCopyBranchVM("Copy branch", "bad angle", data);
            Assert.True(bar.IsMirror);
            Assert.False(bar.IsAccuratePositionEnable);

            // Valid angle text is written straight into data, so the caller sees 45, while text
            // that is not a number leaves data at the last good value.
            bar.RotateAngle.Text = "45";
            Assert.Equal(45, data.RotateAngle);
            bar.RotateAngle.Text = "left";
            Assert.Equal(45, data.RotateAngle);
        }
    }
}
