/*
 * Window view model for component sizing, with an automatic-unlock flag and a range choice. Both
 * are marked with RestorableProperty, the range as nested. The constructor clears the flag and
 * builds a range model that falls back to Selection when no range is set.
 */
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevComponentSizingVM : WindowVM
    {
        [RestorableProperty]
        public bool AutomaticUnlock
        {
            get { return PropertyValue(() => AutomaticUnlock); }
            set { SetPropertyValue(() => AutomaticUnlock, value); }
        }

        [RestorableProperty(IsNested = true)]
        public CRevRangeVM RangeVm
        {
            get => PropertyValue(() => RangeVm);
            private set => SetPropertyValue(() => RangeVm, value);
        }

        public CRevComponentSizingVM()
        {
            AutomaticUnlock = false;
            InitRangeVm();
        }

        public void InitRangeVm()
        {
            // Offers six range kinds, combined as flags.
            RangeVm = new CRevRangeVM(RangeType.Project | RangeType.View | RangeType.Selection | RangeType.System | RangeType.Network | RangeType.Branch);
            // If the new range model starts with no range chosen, Selection is used as the
            // default.
            if (RangeVm.Range == RangeType.None)
            {
                RangeVm.Range = RangeType.Selection;
            }
        }
    }
}
