// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Controller.ElecricalComponentUseCases
{
    using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;

    /// <summary>Applies a filled manual-choice controller to its component: the chosen solution is kept by the sizing.</summary>
    public class UseCaseSetManualChoiceController : UseCase
    {
        public UseCaseSetManualChoiceController(KernelController kc) : base(kc) { }
        public bool LaunchUseCase(ElectricalNetworkComponent enc, ManualChoiceController controller, bool lockSolution)
        {
            var solution = controller.BuildSolution();
            if (solution == null) return false;
            enc.CurrentSolution = solution;
            enc.IsSolutionLocked = lockSolution;
            return true;
        }
    }
}
