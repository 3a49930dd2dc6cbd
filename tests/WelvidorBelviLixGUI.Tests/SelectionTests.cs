/*
 * Selection and filter-rule view models are checked through their public properties and commands,
 * along with the template selector that picks a dialog's layout. The selector is a private static
 * method reached by reflection. Item lists are ListCollectionView instances, so filter changes
 * show up in Count and CurrentItem. Items are plain SimpleItemVM objects; their text, active,
 * visible and priority flags carry the state that each dialog reads and changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Xunit;

namespace WelvidorBelviLixGUI.Tests
{
    public class SelectionTests
    {
        [Fact]
        public void ModalWindowGetsTheLayoutOfItsViewModel()
        {
            // The selector that CRevUI.Initialize hands to ModalWindow, called as ModalWindow calls it; Initialize
            // itself is not called, since it makes every later dialog open a window, which Mono cannot show.
            var select = (Func<ContentControl, DataTemplate>)Delegate.CreateDelegate(typeof(Func<ContentControl, DataTemplate>),
                typeof(CRevUI).GetMethod("SelectDialogContent", BindingFlags.NonPublic | BindingFlags.Static));
            // The view model goes in as a ContentControl's DataContext. The helper gives back the
            // root type of the chosen template's visual tree, or null when no template is chosen.
            Type LayoutOf(object vm) => select(new ContentControl { DataContext = vm })?.VisualTree.Type;

            Assert.Equal(typeof(MessageBoxUC), LayoutOf(new CRevMessageBoxVM()));
            Assert.Equal(typeof(SingleValueInputUC), LayoutOf(new CRevIntInputDlgVM()));
            Assert.Equal(typeof(MultiSelectionListUC), LayoutOf(new CRevMultiSelectListVM("Levels", new List<SimpleItemVM>())));
            // A view model that is not a dialog gets no template, so the result is null.
            Assert.Null(LayoutOf(new SimpleItemVM("not a dialog")));
        }

        [Fact]
        public void ItemSelectionFiltersByEitherTextAndNeedsACurrentItem()
        {
            var items = new List<SimpleItemVM> { new SimpleItemVM("Basic Wall", "Walls"), new SimpleItemVM("Pipe", "Pipes"), new SimpleItemVM("Duct", "Ducts") };
            // AdditionalFilter removes "Duct" on top of the text filter. OnWindowLoaded applies
            // the filters, which leaves 2 items.
            var dlg = new CRevItemSelectionVM { Items = new ListCollectionView(items), AdditionalFilter = o => o != items[2] };
            dlg.OnWindowLoaded();
            Assert.Equal(2, dlg.Items.Count);

            // "PIPES" matches the second text "Pipes" regardless of case; the only match becomes
            // current, and that enables OK.
            dlg.FilterCondition = "PIPES";
            Assert.Same(items[1], dlg.Items.CurrentItem);
            Assert.True(dlg.OKCloseCommand.CanExecute(null));

            // "duct" matches the third item, but AdditionalFilter still hides it. That leaves 0
            // items and no current item, so OK is disabled.
            dlg.FilterCondition = "duct";
            Assert.Equal(0, dlg.Items.Count);
            Assert.False(dlg.OKCloseCommand.CanExecute(null));
        }

        [Fact]
        public void MultiSelectionHandsBackTheCheckedItemsTheFilterShows()
        {
            var items = new List<SimpleItemVM> { new SimpleItemVM("Level 1"), new SimpleItemVM("Level 2"), new SimpleItemVM("Roof") };
            var dlg = new CRevMultiSelectListVM("Levels", items);

            // "level" matches 2 of the 3 items regardless of case, so SelectAllItems checks only
            // those two.
            dlg.FilterCondition = "level";
            Assert.Equal(2, dlg.Items.Count);
            dlg.Items.SelectAllItems(true);
            // Clearing the filter shows "Roof" again, but it stays unchecked, so only the two
            // levels come back in list order.
            dlg.FilterCondition = string.Empty;

            Assert.Equal(new[] { "Level 1", "Level 2" }, dlg.SelectedItems.Select(i => i.Text1));
            Assert.True(dlg.Items.IsMultipleItemSelected);
        }

        [Fact]
        public void QuickSelectionMovesActivatedItemsToTheTargetInOrder()
        {
            var source = new ObservableCollection<SimpleItemVM> { new SimpleItemVM("Supply"), new SimpleItemVM("Return"), new SimpleItemVM("Exhaust") };
            foreach (var item in source)
                item.IsActive = false;
            var list = new CRevQuickSelectionListVM("Systems");
            list.SetDataSource(source);
            var target = list.CreateTargetList("Selected");
            // Sorting the target by ascending Priority puts items in the order they were
            // activated: "Exhaust" first, then "Supply".
            target.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Priority", System.ComponentModel.ListSortDirection.Ascending));

            list.ToggleItemStateCommand.Execute(source[2]);
            list.ToggleItemStateCommand.Execute(source[0]);
            // Activated items leave the list: 3 items minus 2 leaves 1.
            Assert.Equal(1, list.Items.Count);
            Assert.Equal(new[] { "Exhaust", "Supply" }, target.Items.Cast<SimpleItemVM>().Select(i => i.Text1));

            // Toggling "Exhaust" again takes it out of the target and back into the list (count
            // 2). "Supply", now the only target item, has Priority 0.
            list.ToggleItemStateCommand.Execute(source[2]);
            Assert.Equal(new[] { "Supply" }, target.Items.Cast<SimpleItemVM>().Select(i => i.Text1));
            Assert.Equal(0, source[0].Priority);
            Assert.Equal(2, list.Items.Count);
        }

        [Fact]
        public void QuickSelectionShowsHiddenItemsWhenItemVisibilityIsIgnored()
        {
            // "Return" is hidden, but IgnoreItemVisibility keeps it in the list, in source order.
            var source = new ObservableCollection<SimpleItemVM> { new SimpleItemVM("Supply"), new SimpleItemVM("Return") { IsVisible = false } };
            foreach (var item in source)
                item.IsActive = false;
            var list = new CRevQuickSelectionListVM("Systems") { IgnoreItemVisibility = true };
            list.SetDataSource(source);

            Assert.Equal(new[] { "Supply", "Return" }, list.Items.Cast<SimpleItemVM>().Select(i => i.Text1));
        }

        [Fact]
        public void CommandSelectionAppliesTheCheckedCommandsOnly()
        {
            var commands = new List<SimpleItemVM> { new SimpleItemVM("Route") { IsActive = true }, new SimpleItemVM("Size") { IsActive = false } };
            var dlg = new CRevCommandSelectionVM { Commands = new ListCollectionView(commands) };
            // Only active commands are selected here, which means "Route".
            dlg.SelectActiveItems();
            dlg.CheckAllCommand.Execute(null);
            // Check-all changes the selection, not IsActive, so "Size" stays inactive.
            Assert.False(commands[1].IsActive);

            // Every command was checked, so applying the selection activates all of them.
            dlg.ActivateSelectedItems();
            Assert.True(commands.All(c => c.IsActive));
            dlg.CheckNoneCommand.Execute(null);
            // SelectActiveItems selects every active command again after check-none, so all of
            // them end up selected.
            dlg.SelectActiveItems();
            Assert.True(commands.All(c => c.IsSelected));
        }

        [Fact]
        public void FilterRuleOffersTheParametersOperatorsAndValuesAndAddsRules()
        {
            var length = new SimpleItemVM("Length", null, 11, null) { Model = "Length" };
            var comments = new SimpleItemVM("Comments", null, 12, null) { Model = "Comments" };
            // An operator's Model lists the parameter names it applies to: "equals" fits both
            // parameters, "has a value" only Comments.
            var equals = new SimpleItemVM("equals", null, 74781, null) { Model = new List<object> { "Length", "Comments" } };
            var hasValue = new SimpleItemVM("has a value", null, 74793, null) { Model = new List<object> { "Comments" } };
            // Values are keyed by the parameter item's number. 12 is Comments, with "riser";
            // Length has no entry.
            var values = new Dictionary<long, HashSet<string>> { { 12, new HashSet<string> { "riser" } } };
            var dlg = new CRevFilterRuleDlgVM(null, new List<SimpleItemVM> { new SimpleItemVM("Pipes") },
                new List<SimpleItemVM> { length, comments }, new List<SimpleItemVM> { equals, hasValue }, values) { IsOpen = true };
            var rule = dlg.MainFilterRule;

            rule.SelectedParameter = comments;
            Assert.Equal(new[] { "riser" }, rule.AvailParameterValueList.Cast<string>());
            rule.AvailParameterValueList.MoveCurrentTo("riser");
            Assert.Equal("riser", rule.SelectedValue);

            // "has a value" disables the value box and clears the chosen value.
            rule.AvailOperatorList.MoveCurrentTo(hasValue);
            Assert.False(rule.ValueTextBoxEnabled);
            Assert.Equal(string.Empty, rule.SelectedValue);
            // Length is not in the Model of "has a value", so that operator is hidden and the
            // current operator falls back to "equals".
            rule.SelectedParameter = length;
            Assert.False(hasValue.IsVisible);
            Assert.Same(equals, rule.AvailOperatorList.CurrentItem);

            rule.AddRuleCmd.Execute(null);
            Assert.Single(rule.SubFilterRules);
            // The sub-rule passes itself as the parameter of its own remove command.
            rule.SubFilterRules[0].RemoveRuleCmd.Execute(rule.SubFilterRules[0]);
            Assert.Empty(rule.SubFilterRules);

            dlg.CloseCommand.Execute(null);
            // Closing without OK gives DialogResult 2 and closes the dialog.
            Assert.Equal(2, dlg.DialogResult);
            Assert.False(dlg.IsOpen);
        }
    }
}
