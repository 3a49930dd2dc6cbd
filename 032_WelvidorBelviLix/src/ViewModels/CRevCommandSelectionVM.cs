/*
 * Backs a modal dialog listing SimpleItemVM entries that each carry two flags: IsSelected, which
 * the user and the check-all/none commands change, and IsActive, the committed state.
 * SelectActiveItems copies the committed state into the checkboxes. ActivateSelectedItems copies
 * the checkboxes back, so edits stay in IsSelected until it is called.
 */
using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevCommandSelectionVM : ModalDlgVM
    {
        public CRevCommandSelectionVM()
        {
            CheckAllCommand = new RelayCommand(param => this.CheckAllCommandExecute());
            CheckNoneCommand = new RelayCommand(param => this.CheckNoneCommandExecute());
        }

        public ListCollectionView Commands
        {
            get => PropertyValue(() => Commands);
            set => SetPropertyValue(() => Commands, value);
        }

        public RelayCommand CheckAllCommand { get; private set; }
        public RelayCommand CheckNoneCommand { get; private set; }

        public void ActivateSelectedItems()
        {
            if (Commands == null) return;

            // The foreach casts each element, so every item in Commands must be a SimpleItemVM.
            foreach (SimpleItemVM item in Commands)
            {
                item.IsActive = item.IsSelected;
            }
        }

        public void SelectActiveItems()
        {
            if (Commands == null) return;

            foreach (SimpleItemVM item in Commands)
            {
                item.IsSelected = item.IsActive;
            }
        }

        /// <summary>
        /// Unlike the two public methods, these handlers have no null check, so Commands must be
        /// set before either command runs.
        /// </summary>
        private void CheckAllCommandExecute()
        {
            foreach (SimpleItemVM vm in Commands)
            {
                vm.IsSelected = true;
            }
        }

        private void CheckNoneCommandExecute()
        {
            foreach (SimpleItemVM vm in Commands)
            {
                vm.IsSelected = false;
            }
        }
    }
}
