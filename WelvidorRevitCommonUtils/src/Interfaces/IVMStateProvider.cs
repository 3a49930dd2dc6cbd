using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.RevitCommonUtils.Interfaces
{
    /// <summary>
    /// Keeps the restorable state of view models, by view model id.
    /// </summary>
    public interface IVMStateProvider
    {
        bool HasStateForVm(string vmId);
        bool GetRestorableState(IRestorableVM vm, string vmId, out string restoredVersion, out VMState state);
        bool SaveState(IRestorableVM vm, string vmId, VMState state);
    }
}
