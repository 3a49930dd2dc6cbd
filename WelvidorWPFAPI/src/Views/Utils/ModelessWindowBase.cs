using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.WPFAPI.Views.Utils
{
    /// <summary>
    /// Base of the windows shown without blocking their owner; after closing, tells whether the
    /// user closed it with OK.
    /// </summary>
    public class ModelessWindowBase : WindowBase
    {
        public bool ModelessDialogResult { get; set; }

        protected override void OkClicked()
        {
            if (!(DataContext is WindowVM))
                ModelessDialogResult = true;
            base.OkClicked();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (DataContext is WindowVM vm)
                ModelessDialogResult = vm.DialogResult == 1;
            base.OnClosed(e);
        }
    }
}
