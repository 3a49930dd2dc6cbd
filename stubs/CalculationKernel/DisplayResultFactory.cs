// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.DisplayResults.Neutral.Utilities
{
    public class DisplayResultFactory
    {
        public static DisplayResultFactory Instance { get; } = new DisplayResultFactory();
        public SwitchDisplayResult CreateSwitchDisplayResult() { return new SwitchDisplayResult(); }
        public CircuitBreakerDisplayResult CreateCircuitBreakerDisplayResult() { return new CircuitBreakerDisplayResult(); }
        public FuseCombinationUnitDisplayResult CreateFuseCombinationUnitDisplayResult() { return new FuseCombinationUnitDisplayResult(); }
        public CableDisplayResult CreateCableDisplayResult() { return new CableDisplayResult(); }
        public LVSwitchBoardDisplayResult CreateLVSwitchBoardDisplayResult() { return new LVSwitchBoardDisplayResult(); }
    }
}
