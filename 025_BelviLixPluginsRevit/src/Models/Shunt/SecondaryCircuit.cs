namespace BelviLix.Plugins.Models.Shunt
{
    /// <summary>The secondary circuit of a shunt unit: flow (l/s), pressure drop (Pa), return temperature and its systems.</summary>
    public class SecondaryCircuit
    {
        public double Flow_ls { get; set; }
    
        public double PressureDrop_pa { get; set; }
    
        public string TempReturn { get; set; }
    
        public string SystemId1 { get; set; }
    
        public string SystemId2 { get; set; }
    }
}
