namespace BelviLix.Plugins.Models.Shunt
{
    /// <summary>The balancing valve of a shunt unit.</summary>
    public class BalancingValve
    {
        public double KV { get; set; }
    
        public double PressureDropPa { get; set; }
    }
}
