/*
 * Dialog state for choosing where bend symbols are removed: all floor plans or selected views.
 * Changing RangeInt turns the view grid on only for SelectedViews. The OK command stays disabled
 * in that mode until at least one view is selected, and property validation must also pass.
 */
namespace Welvidor.BelviLix.ViewModels
{
    using System.Collections.Generic;
    using WPFAPI.Utils;
    using WPFAPI.ViewModels;

    public class RemoveBendSymbolsVM : WindowVM
    {
        public RemoveBendSymbolsVM(List<ViewDataVM> views)
        {
            // Goes through the setter, so OnRangeSettingsChanged runs here and already sets
            // ViewListEnabled to false.
            RangeInt = (int)RemovingRange.AllFloorPlans;
            ViewListEnabled = false;
            ViewList = new BendSymbolGridVM(false, views);
            OkButtonClickedCmd = new RelayCommand(this.OkClicked, this.CanOkClickedExecute);
        }

        public int RangeInt
        {
            get { return PropertyValue(() => RangeInt); }

            set
            {
                SetPropertyValue(() => RangeInt, value);
                // Runs after the value is stored, so the grid's enabled state always follows the
                // current range.
                OnRangeSettingsChanged(value);
            }
        }

        public bool ViewListEnabled
        {
            get { return PropertyValue(() => ViewListEnabled); }
            set { SetPropertyValue(() => ViewListEnabled, value); }
        }

        public BendSymbolGridVM ViewList
        {
            get { return PropertyValue(() => ViewList); }
            // A null value is replaced with an empty grid, so CanOkClickedExecute can always call
            // GetSelectedViews.
            set { SetPropertyValue(() => ViewList, value ?? new BendSymbolGridVM(false, new List<ViewDataVM>())); }
        }
 
        public RelayCommand OkButtonClickedCmd { get; set; }

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        }

        /// <summary>
        /// Returns true while the window is not in use; otherwise SelectedViews with no view
        /// selected blocks OK before validation runs.
        /// </summary>
        protected bool CanOkClickedExecute(object obj)
        { 
            if (!InUse)
            {
                return true;
            }

            if (RangeInt == (int)RemovingRange.SelectedViews)
            {
                if (ViewList.GetSelectedViews().Count == 0)
                {
                    return false;
                }
            }

            return ValidateProperties();
        }
 
        protected void OkClicked(object buttonObj)
        {
        }

        protected void OnRangeSettingsChanged(int rangeSettings)
        {
            ViewListEnabled = rangeSettings == (int)RemovingRange.SelectedViews;
        }
    }
}
