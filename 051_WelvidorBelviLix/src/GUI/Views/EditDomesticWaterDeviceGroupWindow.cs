using System;
using Welvidor.BelviLix.Features.Piping;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Edits one domestic water device group; OK and cancel run the actions the group manager sets.
    /// </summary>
    public class EditDomesticWaterDeviceGroupWindow : ModelessWindowBase
    {
        public EditDomesticWaterDeviceGroupWindow(ManageWaterDeviceGroups manager)
        {
            Manager = manager;
        }

        public ManageWaterDeviceGroups Manager { get; }

        public Action<object> OkAction { get; set; }

        public Action<object> CancelAction { get; set; }

        protected override void OkClicked()
        {
            OkAction?.Invoke(DataContext);
            base.OkClicked();
        }

        protected override void CancelClicked()
        {
            CancelAction?.Invoke(DataContext);
            base.CancelClicked();
        }
    }
}
