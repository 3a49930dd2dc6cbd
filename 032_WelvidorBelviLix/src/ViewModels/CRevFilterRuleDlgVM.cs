/*
 * Modal dialog form of the filter-rule view model. It adds a bindable open state, import and title
 * fields, a dialog result and a host window. Each constructor builds a CloseCommand that is always
 * enabled. Running that command first asks for confirmation when the instance implements
 * IConfirmOnExitVM. It then sets DialogResult to cancel and clears IsOpen.
 */
using System.Linq.Expressions;
using System.Windows;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevFilterRuleDlgVM : CRevFilterRuleBaseVM, IModalDlgVM, IRevFitlerRuleDlgVM
    {
        public CRevFilterRuleDlgVM(List<SimpleItemVM> logicFilterRuleList, List<SimpleItemVM> availCategoryList, List<SimpleItemVM> availParameterList, List<SimpleItemVM> availOperatorList,
            Dictionary<long, HashSet<string>> allParameterValueList)
                        : base(logicFilterRuleList, availCategoryList, availParameterList, availOperatorList, allParameterValueList)
        {
            // CloseCommand is assigned in each constructor.
            CloseCommand = new RelayCommand(o => { ExecuteCloseCommand(); }, o => true);
        }

        public CRevFilterRuleDlgVM(List<SimpleItemVM> logicFilterRule, List<SimpleItemVM> allCategories, List<SimpleItemVM> allParameters, List<SimpleItemVM> allOperations,
            Dictionary<long, HashSet<string>> allParameterValueList, FilterRuleItemVM.CanAddRulesOrSetsDelegate canAddRules, FilterRuleItemVM.CanAddRulesOrSetsDelegate canAddSets)
            : base(logicFilterRule, allCategories, allParameters, allOperations, allParameterValueList, canAddRules, canAddSets)
        {
            CloseCommand = new RelayCommand(o => { ExecuteCloseCommand(); }, o => true);
        }

        /// <summary>
        /// Cleared by ExecuteCloseCommand when the dialog is cancelled.
        /// </summary>
        public bool IsOpen
        {
            get { return PropertyValue(() => IsOpen); }
            set { SetPropertyValue(() => IsOpen, value); }
        }

        public bool ShowImport
        {
            get { return PropertyValue(() => ShowImport); }
            set { SetPropertyValue(() => ShowImport, value); }
        }

        public string ImportTxt
        {
            get { return PropertyValue(() => ImportTxt); }
            set { SetPropertyValue(() => ImportTxt, value); }
        }

        public string Tittle
        {
            get { return PropertyValue(() => Tittle); }
            set { SetPropertyValue(() => Tittle, value); }
        }

        public RelayCommand CloseCommand
        {
            get { return PropertyValue(() => CloseCommand); }
            set { SetPropertyValue(() => CloseCommand, value); }
        }

        /// <summary>
        /// A plain property that does not go through SetPropertyValue; the close path sets it to
        /// ModalDlgResults.Cancel.
        /// </summary>
        public int DialogResult { get; set; }

        public Window HostWindow { get; set; }

        /// <summary>
        /// Only passes the call on to the base class.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        }

        private void ExecuteCloseCommand()
        {
            if (this is IConfirmOnExitVM confirmOnExitVm)
            {
                // A false answer from ConfirmOnCancel keeps the dialog open and leaves
                // DialogResult unchanged.
                if (!confirmOnExitVm.ConfirmOnCancel())
                {
                    return;
                }
            }

            // The result is set before IsOpen is cleared, so anything that reacts to the close
            // sees the final result.
            DialogResult = ModalDlgResults.Cancel;
            IsOpen = false;
        }
    }
}
