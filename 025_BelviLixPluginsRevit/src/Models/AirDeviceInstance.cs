using System.Collections.Generic;

namespace BelviLix.Plugins.Models
{
    /// <summary>A placed air device with its flow, pressure drop and extra parameters.</summary>
    public class AirDeviceInstance : ProductInstance
    {
        public double AirFlow { get; set; }
    
        public double PressureDrop { get; set; }
    
        public bool LockDp { get; set; }
    
        public List<KeyValueItem> AdditionalProperties { get; set; } = new List<KeyValueItem>();
    }
}
