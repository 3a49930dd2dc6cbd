/*
 * Drives the feature view models as their windows would: search keys, filters, tolerance text
 * boxes, range buttons and an embedded edit dialog. Each test sets properties or runs commands and
 * then reads back the filtered collections, validity flags and callbacks. Several view models only
 * react while IsOpen is true, so the order of the steps matters. The label test answers the nested
 * edit dialog from a PropertyChanged handler the moment it opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Xunit;

namespace WelvidorBelviLixGUI.Tests
{
    /// <summary>The feature windows' view models that this library holds, driven as their windows drive them.</summary>
    public class FeatureTests
    {
        [Fact]
        public void BranchCopyToViewOffersTheViewsOfTheChosenTypeThatHoldTheSearch()
        {
            // Each view's second text holds the key of its view type, matching the numbers given
            // to the types.
            var views = new List<SimpleItemVM> { new SimpleItemVM("Level 1 - Plan", "1"), new SimpleItemVM("Level 2 - Plan", "1"), new SimpleItemVM("Level 1 - Ceiling", "2") };
            var types = new List<SimpleItemVM> { new SimpleItemVM("Floor plan", 1), new SimpleItemVM("Ceiling plan", 2) };
            var vm = new CRevBranchCopyToViewVM(views, types);
            // Only the first type's views are shown at the start, so the ceiling view is left out.
            Assert.Equal(2, vm.ShowViews.Count);

            // The search ignores case. It runs within the chosen type, so switching to the ceiling
            // type with "LEVEL 2" still in place shows nothing.
            vm.SearchKey = "LEVEL 2";
            Assert.Equal(new[] { "Level 2 - Plan" }, vm.ShowViews.Select(v => v.Text1));
            vm.SelectedViewTypeItem = types[1];
            Assert.Empty(vm.ShowViews);
            vm.SearchKey = "level 1";
            Assert.Equal(new[] { "Level 1 - Ceiling" }, vm.ShowViews.Select(v => v.Text1));
        }

        [Fact]
        public void CablePacketRoutingReportsTolerancesOnlyWhileInUseAndAllValid()
        {
            int changes = 0;
            // The callback counts how often the tolerances are reported.
            var bar = new CRevCablePacketRoutingTolerancesVM("Tolerances", "TolerancesTemplate", () => changes++);
            bar.ColinearTolerance.Text = "5";
            // Nothing is reported while the bar is closed.
            Assert.Equal(0, changes);

            bar.IsOpen = true;
            bar.VerticalTolerance.Text = "10000";
            // 10000 is outside 0 ... 9999, so the text box reports that range as its error.
            Assert.Equal("0 ... 9999", ((IDataErrorInfo)bar.VerticalTolerance)["Text"]);
            bar.PerpendicularTolerance.Text = "20";
            // A change to another box is not reported while any tolerance is invalid.
            Assert.Equal(0, changes);

            bar.VerticalTolerance.Text = "15";
            // Once every box is valid again, one change is reported, and the earlier entry 20 has
            // been parsed.
            Assert.Equal(1, changes);
            Assert.Equal(20, bar.PerpendicularTolerance.Value);
        }

        [Fact]
        public void ComponentSizingHandsBackTheRangeItsButtonsSet()
        {
            var vm = new CRevComponentSizingVM();
            // By default the range is Selection; Network is offered and Levels is hidden.
            Assert.Equal(RangeType.Selection, vm.RangeVm.Range);
            Assert.True(vm.RangeVm.RangeVisibilities[RangeType.Network]);
            Assert.False(vm.RangeVm.RangeVisibilities[RangeType.Levels]);

            vm.RangeVm.RangeInt = (int)RangeType.Network;
            Assert.Equal(RangeType.Network, vm.RangeVm.Range);
            // A value that combines two flags is not taken, and the range stays at Network.
            vm.RangeVm.RangeInt = (int)(RangeType.Project | RangeType.View);
            Assert.Equal(RangeType.Network, vm.RangeVm.Range);
        }

        [Fact]
        public void PressureDropShowsTheCategoriesOfTheChosenDisciplineAndHoldsOkWhileInvalid()
        {
            var duct = new SimpleItemVM("Duct");
            var pipe = new SimpleItemVM("Pipe");
            // Each category's second text names its discipline, and the filter compares it with
            // the current discipline's first text.
            var categories = new List<SimpleItemVM> { new SimpleItemVM("Supply air", "Duct"), new SimpleItemVM("Heating", "Pipe"), new SimpleItemVM("Cooling", "Pipe") };
            bool valid = false;
            var vm = new CRevPressureDropByCategoryVM("Pressure drop", () => true) { IsOpen = true };
            vm.CreatecategoryList(categories, new List<SimpleItemVM> { duct, pipe },
                c => ((SimpleItemVM)c).Text2 == ((SimpleItemVM)vm.Disciplines.CurrentItem).Text1, () => valid);
            // The first discipline is current at the start, so only its category is listed.
            Assert.Equal(new[] { "Supply air" }, vm.CategoryList.Cast<SimpleItemVM>().Select(c => c.Text1));

            vm.Disciplines.MoveCurrentTo(pipe);
            Assert.Equal(new[] { "Heating", "Cooling" }, vm.CategoryList.Cast<SimpleItemVM>().Select(c => c.Text1));
            // OK is refused while the validity callback returns false.
            Assert.False(vm.OKCloseCommand.CanExecute(null));
            Assert.False(vm.CanChangeDiscipline);

            // Remove deletes the current category (Heating, the first listed) from the source list
            // itself.
            vm.RemoveCategoryButtonClickedCmd.Execute(null);
            Assert.Equal(new[] { "Supply air", "Cooling" }, categories.Select(c => c.Text1));
            valid = true;
            Assert.True(vm.AddCategoryButtonClickedCmd.CanExecute(null));
            Assert.True(vm.OKCloseCommand.CanExecute(null));
        }

        [Fact]
        public void LabelManagerAddsANewLabelAndRefusesATakenOne()
        {
            Texts.Load();
            // Only labels with status All start out in SelectedLabels.
            var vm = new CrevLabelManagerVM(new List<Tuple<string, LabelStatus>> { Tuple.Create("Fire", LabelStatus.All), Tuple.Create("Riser", LabelStatus.None) });
            vm.IsOpen = true;
            Assert.Equal(new[] { "Fire" }, vm.SelectedLabels.Items.Cast<SimpleItemVM>().Select(l => l.Text1));

            // The edit dialog's window: the user types a label and presses OK, or closes it when OK is refused.
            string typed = null;
            bool duplicate = false;
            CRevLabelItemEditDlgVM dlg = vm.LabelEditDlg;
            dlg.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(dlg.IsOpen) && dlg.IsOpen)
                {
                    dlg.InputValue1 = typed;
                    dlg.OKCloseCommand.Execute(null);
                    if (dlg.IsOpen)
                        dlg.CloseCommand.Execute(null);
                }
            };
            // Records whether DuplicateCheck ever turned true, since it may be reset before the
            // command returns.
            vm.PropertyChanged += (s, e) => duplicate |= e.PropertyName == nameof(vm.DuplicateCheck) && vm.DuplicateCheck;

            // A trailing space does not stop "Riser " from being found as the taken label "Riser".
            typed = "Riser ";
            vm.AddLabelItemCommand.Execute(null);
            Assert.True(duplicate);
            typed = "Smoke";
            vm.AddLabelItemCommand.Execute(null);

            var labels = new List<CRevLabelSimpleItemVM>();
            vm.GetLabels(labels);
            // The first two labels handed back are Fire and Smoke in any order; sorting makes the
            // check independent of that order.
            Assert.Equal(new[] { "Fire", "Smoke" }, labels.Take(2).Select(l => l.Text1).OrderBy(t => t));
            // Only the newly added "Smoke" carries role 100 and IsNew.
            Assert.True(labels.Single(l => l.Text1 == "Smoke" && l.Role == 100).IsNew);
            // Fire, Riser and Smoke each appear, with no label added twice.
            Assert.Equal(3, labels.Select(l => l.Text1).Distinct().Count());
        }
    }
}
