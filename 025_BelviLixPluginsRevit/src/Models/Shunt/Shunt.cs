namespace BelviLix.Plugins.Models.Shunt
{
    /// <summary>A shunt unit: its model element, control valve, balancing valve and circuits.</summary>
    public class Shunt
    {
        public string Handle { get; set; }
    
        public ControlValve CValve { get; set; } = new ControlValve();
    
        public BalancingValve BValve { get; set; } = new BalancingValve();
    
        public PrimaryCircuit PrimCircuit { get; set; } = new PrimaryCircuit();
    
        public SecondaryCircuit SecCircuit { get; set; } = new SecondaryCircuit();
    }
}
