namespace BelviLix.Plugins.Models.Shunt
{
    /// <summary>The primary circuit of a shunt unit: flow (l/s), driving pressure (Pa) and its supply and return systems.</summary>
    public class PrimaryCircuit
    {
        public double Flow_ls { get; set; }
    
        public double DrivingPressure_Pa { get; set; }
    
        public string SystemId1 { get; set; }
    
        public string SystemId2 { get; set; }
    }
}
