/*
 * Backs a modal dialog that edits project-level calculation properties, held as a collection view
 * of property items. InitPropertyView must run before use: it wraps the given items and selects
 * the current calculation standard from the item whose attachment is named "CalculationStandard".
 * On OK, the dialog passes itself to the update function given at construction and then resets
 * every item. On a plain close, the items are reset without calling the update.
 */
using System.Collections.Generic;
using System;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels;
using System.Linq;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.GUI.Interfaces.Markers;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    internal class ECalcProjectPropWindowVM : ModalDlgVM, IRevEcodialProjectPropertiesDlgVM, IECalcPropertyHostVM
    {
        /// <summary>
        /// Receives a list holding only this view model; ExecuteOKCloseCommand ignores the list it
        /// returns.
        /// </summary>
        Func<List<IECalcPropertyHostVM>, List<ECalcResultItemVM>> updateProjectFunc;
        public ECalcProjectPropWindowVM(Func<List<IECalcPropertyHostVM>, List<ECalcResultItemVM>> updateProjectFunc)
        {
            this.updateProjectFunc = updateProjectFunc;
            this.CalculationStandards = new ListCollectionView(new List<SimpleItemVM>());
        }

        public ListCollectionView CalculationStandards
        {
            get
            {
                return PropertyValue(() => this.CalculationStandards);
            }
            private set
            {
                SetPropertyValue(() => this.CalculationStandards, value);
            }
        }

        public ListCollectionView Properties
        {
            get
            {
                return PropertyValue(() => this.Properties);
            }
            private set
            {
                SetPropertyValue(() => this.Properties, value);
            }
        }

        /// <summary>
        /// Builds a new list on every access, and is null until InitPropertyView has set
        /// Properties.
        /// </summary>
        public List<ECalcPropertyItemVM> PropertyItems => Properties?.Cast<ECalcPropertyItemVM>()?.ToList();

        /// <summary>
        /// Takes the model from the first item's attachment target only, or null when there are no
        /// items.
        /// </summary>
        public IEcodialParameterApplicable ParametricModel => Properties?.Cast<ECalcPropertyItemVM>()?.FirstOrDefault()?.Attachment?.Target;
        public List<IECalcPropertyHostVM> SubHosts => new List<IECalcPropertyHostVM>();

        public void InitPropertyView(List<ECalcPropertyItemVM> sourceList)
        {
            this.Properties = new ListCollectionView(sourceList);
            InitCalculationStandard(sourceList);
        }

        protected override void ExecuteOKCloseCommand()
        {
            base.ExecuteOKCloseCommand();
            // Runs after the base OK handling and before the reset, so the callback still sees the
            // edited values.
            updateProjectFunc.Invoke(new List<IECalcPropertyHostVM>() { this });
            ResetProperties(true);
        }

        protected override void ExecuteCloseCommand()
        {
            base.ExecuteCloseCommand();
            ResetProperties(true);
        }

        private void InitCalculationStandard(List<ECalcPropertyItemVM> sourceList)
        {
            var standardItem = sourceList.Cast<ECalcPropertyItemVM>().Where(p => string.Equals(p.Attachment.Name, "CalculationStandard")).FirstOrDefault();
            standardItem.InitValue();
            // Prefers the pending edit and falls back to the stored Value when NewValue is null or
            // empty.
            string standard = string.IsNullOrEmpty(standardItem.NewValue) ? ((DataGridPropertyItemVM)standardItem).Value : standardItem.NewValue;

            this.CalculationStandards = standardItem.ListItemsView;

            // When neither value is set, the view keeps whatever current position it already had.
            if (!string.IsNullOrEmpty(standard))
            {
                var initStandard = this.CalculationStandards.Cast<SimpleItemVM>().Where(stItem => stItem.Text1.Equals(standard)).FirstOrDefault();
                if (initStandard != null)
                {
                    this.CalculationStandards.MoveCurrentTo(initStandard);
                }
                else
                {
                    // A standard that matches no entry's Text1 selects the first entry instead.
                    this.CalculationStandards.MoveCurrentToFirst();
                }
            }
        }

        private void ResetProperties(bool force)
        {
            PropertyItems?.ForEach(pi =>
            {
                // Both close paths pass true, so every item is reinitialised whatever its Update
                // flag says.
                if (force || pi.Update)
                {
                    pi.InitValue();
                    pi.InitNewValue();
                }
            });
        }
    }
}
