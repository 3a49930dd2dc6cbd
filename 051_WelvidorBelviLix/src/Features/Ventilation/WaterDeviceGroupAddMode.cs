using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Features.Ventilation
{
    /// <summary>
    /// The group editor's adding modes (its EditMode) that pick devices by zone or by branch.
    /// </summary>
    public static class WaterDeviceGroupAddMode
    {
        public const int PickZone = (int)CRevDomesticWaterDeviceGroupEditPanelVM.AddingMode.AddSpace;

        public const int PickBranch = (int)CRevDomesticWaterDeviceGroupEditPanelVM.AddingMode.AddBranch;
    }
}
