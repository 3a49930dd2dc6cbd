// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>The views a preview can show, and the one it shows; choosing another raises ViewChanged.</summary>
    public class CRevViewSelectorVM : VMBase
    {
        private View selectedView;

        public event EventHandler ViewChanged;

        public List<View> Views
        {
            get { return PropertyValue(() => Views); }
            set { SetPropertyValue(() => Views, value); }
        }

        public View SelectedView
        {
            get { return selectedView; }
            set
            {
                if (selectedView == value)
                    return;
                selectedView = value;
                NotifyPropertyChanged(() => SelectedView);
                ViewChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
