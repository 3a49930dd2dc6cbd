namespace BelviLix.Plugins.Models.Shunt
{
    /// <summary>The control valve of a shunt unit.</summary>
    public class ControlValve
    {
        public int Type { get; set; }
    
        public int Position { get; set; }
    
        public double KV { get; set; }
    
        public double KVS { get; set; }
    
        public double PressureDropPa { get; set; }
    }
}
