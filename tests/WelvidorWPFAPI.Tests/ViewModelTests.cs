/*
 * Tests the WPF view-model base types: an input field that parses and validates text, a modal
 * dialog that asks its view model before closing, property values kept by name, text filtering on
 * items, and a tree whose checks and selections notify the parents and the tree.
 */
using System.ComponentModel;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Xunit;

namespace WelvidorWPFAPI.Tests
{
    public class ViewModelTests
    {
        /// <summary>
        /// Validator given to InputFieldVM: for 0 it returns false with the error "zero", and for
        /// any other value it returns true with a null error.
        /// </summary>
        private static bool NonZero(int value, out string error)
        {
            error = value == 0 ? "zero" : null;
            return value != 0;
        }

        [Fact]
        public void InputFieldKeepsLastGoodValueAndReportsWhy()
        {
            var field = new InputFieldVM<int>("not a number", NonZero, 5);
            IDataErrorInfo errors = field;

            field.Text = "7";
            Assert.Equal(7, field.Value);
            Assert.True(field.IsValid);

            // 0 parses but fails NonZero, so Value keeps 7 and the validator's message is reported
            // for Text.
            field.Text = "0";
            Assert.Equal(7, field.Value);
            Assert.Equal("zero", errors[nameof(field.Text)]);

            // Text that cannot be parsed makes IsValid false and reports the constructor's message
            // instead of the validator's.
            field.Text = "x";
            Assert.False(field.IsValid);
            Assert.Equal("not a number", errors[nameof(field.Text)]);
        }

        /// <summary>
        /// ConfirmOnOK lets Allow decide whether OK may close the dialog, while cancelling is
        /// always confirmed.
        /// </summary>
        private class ConfirmingVM : ModalDlgVM, IConfirmOnExitVM
        {
            public bool Allow { get; set; }

            public bool ConfirmOnOK() => Allow;

            public bool ConfirmOnCancel() => true;
        }

        [Fact]
        public void OkClosesOnlyWhenTheViewModelConfirms()
        {
            var vm = new ConfirmingVM { IsOpen = true };

            // Without confirmation the dialog stays open. Once Allow is true, OK closes it with a
            // DialogResult of 1, while CloseCommand gives 2.
            vm.OKCloseCommand.Execute(null);
            Assert.True(vm.IsOpen);

            vm.Allow = true;
            vm.OKCloseCommand.Execute(null);
            Assert.False(vm.IsOpen);
            Assert.Equal(1, vm.DialogResult);

            vm.IsOpen = true;
            vm.CloseCommand.Execute(null);
            Assert.Equal(2, vm.DialogResult);
        }

        private class NamedValuesVM : VMBase
        {
            /// <summary>
            /// ByName passes its name explicitly and ByCaller passes none, yet the assertions show
            /// both values stored and reported under their own property names.
            /// </summary>
            public string ByName { get => PropertyValue<string>(nameof(ByName)); set => SetPropertyValue(nameof(ByName), value); }

            public string ByCaller { get => PropertyValue<string>(); set => SetPropertyValue(value); }
        }

        [Fact]
        public void ValuesAreKeptUnderTheirPropertyNames()
        {
            var vm = new NamedValuesVM();
            var changed = new System.Collections.Generic.List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.ByName = "a";
            vm.ByCaller = "b";
            // Setting the same value again raises no PropertyChanged, so each name appears only
            // once.
            vm.ByCaller = "b";

            Assert.Equal("a", vm.ByName);
            Assert.Equal("b", vm.ByCaller);
            Assert.Equal(new[] { "ByName", "ByCaller" }, changed);
        }

        [Fact]
        public void FilterHidesItemsWhoseTextsMissIt()
        {
            var item = new SimpleItemVM("Supply air", "Duct");

            // "duct" matches the second text "Duct" regardless of case, while "pipe" matches
            // neither text.
            item.ApplyFilter("duct");
            Assert.True(SimpleItemVM.IsItemVisible(item));

            item.ApplyFilter("pipe");
            Assert.False(SimpleItemVM.IsItemVisible(item));
        }

        [Fact]
        public void CheckingANodeTellsItsParentsAndSelectingTellsTheTree()
        {
            var tree = new TreeVM(true);
            var root = new TreeItemVM(tree, null, "Electrical", 1);
            var child = new TreeItemVM(tree, root, "Lighting", "L");
            // The child gets root as its parent in the constructor and is also added to
            // root.Nodes, so both links are in place.
            root.Nodes.Add(child);
            tree.Items.Add(root);
            int changes = 0;
            root.CheckedNodeCountChanged += (s, e) => changes++;
            TreeItemVM selected = null;
            tree.ItemSelected += (s, e) => selected = e.Item;

            // Checking the child raises CheckedNodeCountChanged on root once and brings its count
            // to 1. Selecting the child raises ItemSelected with it and sets SelectedItem.
            child.IsChecked = true;
            child.IsSelected = true;

            Assert.Equal(1, changes);
            Assert.Equal(1, root.CheckedNodeCount);
            Assert.Same(child, selected);
            Assert.Same(child, tree.SelectedItem);
        }
    }
}
