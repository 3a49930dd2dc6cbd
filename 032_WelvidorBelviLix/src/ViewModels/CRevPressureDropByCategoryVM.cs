/*
 * Backs a modal dialog that edits a list of categories filtered by discipline. The constructor
 * wires the add and remove commands. CreatecategoryList must then supply the disciplines,
 * categories, filter and validation function, because the OK, add and remove checks read
 * CategoryList and the validation delegate. Changing the current discipline cancels any pending
 * new row and re-filters the categories. OK is enabled only while the dialog is in use and
 * validation passes, and that same result decides whether the discipline may change.
 */
using System.Collections;
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevPressureDropByCategoryVM : ModalDlgVM
    {
        /// <summary>
        /// Set only by CreatecategoryList; while it is null, AreCategoriesValid returns false, so
        /// OK and add stay disabled.
        /// </summary>
        private System.Func<bool> categoryValidationDelegate;

        public CRevPressureDropByCategoryVM(string title, System.Func<bool> addCategoryFunc)
        {
            // Adding is left to the caller's function and its bool result is discarded; the button
            // is enabled only while the current categories validate.
            this.AddCategoryButtonClickedCmd = new RelayCommand(
                param => addCategoryFunc(),
                p => this.AreCategoriesValid());

            this.RemoveCategoryButtonClickedCmd = new RelayCommand(
                p => this.RemoveCategoryButtonClicked(),
                p => this.CanRemoveCategoryButtonExec());

            this.Tittle = title;
        }

        public ListCollectionView Disciplines
        {
            set => SetPropertyValue(() => Disciplines, value);
            get => PropertyValue(() => Disciplines);
        }

        public int SelectedDisciplineIndex
        {
            get => PropertyValue(() => SelectedDisciplineIndex);
            set => SetPropertyValue(() => SelectedDisciplineIndex, value);
        }

        public ListCollectionView CategoryList
        {
            set => SetPropertyValue(() => CategoryList, value);
            get => PropertyValue(() => CategoryList);
        }

        public bool CanChangeDiscipline
        {
            set => SetPropertyValue(() => CanChangeDiscipline, value);
            get => PropertyValue(() => CanChangeDiscipline);
        }

        public RelayCommand AddCategoryButtonClickedCmd { get; private set; }

        public RelayCommand RemoveCategoryButtonClickedCmd { get; private set; }

        public void CreatecategoryList(
            IList categoryList,
            IList disciplineList,
            System.Func<object, bool> filterFunc,
            System.Func<bool> validationFunc)
        {
            Disciplines = new ListCollectionView(disciplineList);
            // Each change of the current discipline re-runs the category filter through
            // OnDisciplineChanged.
            Disciplines.CurrentChanged += this.OnDisciplineChanged;

            CategoryList = new ListCollectionView(categoryList);
            // Wrapped because ListCollectionView.Filter takes a Predicate<object>, not a Func.
            System.Predicate<object> filter = new System.Predicate<object>(filterFunc);
            CategoryList.Filter = filter;
            CategoryList.Refresh();

            this.categoryValidationDelegate = validationFunc;
        }

        protected override void ExecuteOKCloseCommand()
        {
            // A half-added row is discarded before closing so it does not stay in the list.
            if (this.CategoryList.IsAddingNew)
            {
                this.CategoryList.CancelNew();
            }

            base.ExecuteOKCloseCommand();
        }

        protected override bool CanExecuteOKCloseCOmmand()
        {
            if (!this.InUse)
            {
                return false;
            }

            // Side effect: the discipline selector is locked while the categories are invalid,
            // since WPF calls this check whenever it requeries OK.
            var result = this.AreCategoriesValid();
            this.CanChangeDiscipline = result;
            return result;
        }

        private bool AreCategoriesValid()
        {
            // All three must hold, and a missing delegate counts as invalid.
            if (this.InUse && this.categoryValidationDelegate != null && this.categoryValidationDelegate())
            {
                return true;
            }

            return false;
        }

        private void RemoveCategoryButtonClicked()
        {
            var currentItem = this.CategoryList.CurrentItem;
            // CanRemove is false, for example, for a fixed-size source or while an add or edit is
            // pending, and then the click does nothing.
            if (currentItem != null && this.CategoryList.CanRemove)
            {
                this.CategoryList.Remove(currentItem);
            }
        }

        private bool CanRemoveCategoryButtonExec()
        {
            // Mirrors the guard in RemoveCategoryButtonClicked, so the button is disabled whenever
            // a click would do nothing and whenever the dialog is not in use.
            if (!this.InUse)
            {
                return false;
            }

            var currentItem = this.CategoryList.CurrentItem;
            if (currentItem == null || !this.CategoryList.CanRemove)
            {
                return false;
            }

            return true;
        }

        private void OnDisciplineChanged(object sender, System.EventArgs args)
        {
            // The pending add is cancelled first because a ListCollectionView throws if refreshed
            // while an add is in progress.
            if (this.CategoryList.IsAddingNew)
            {
                this.CategoryList.CancelNew();
            }

            this.CategoryList.Refresh();
        }
    }
}
