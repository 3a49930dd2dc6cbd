// BelviLix element and calculation layer (Welvidor.BelviLix): the ids the add-in's dialogs share with the features.
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
    public static class CRevResourceStrings
    {
        /// <summary>The device group editor's ways of picking devices (its EditMode values).</summary>
        public static class DeviceSelectTypeEnum
        {
            /// <summary>Devices picked by a rubber band.</summary>
            public const int AreaDevices = (int)CRevDomesticWaterDeviceGroupEditPanelVM.AddingMode.AddMulti;
        }
    }
}
