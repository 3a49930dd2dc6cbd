using System.Collections.Generic;
using BelviLix.Plugins.Models.Ventilation;

namespace BelviLix.Plugins.Models.Spaces
{
    /// <summary>The spaces read from the model, by floor, with the air devices they hold.</summary>
    public class SpaceProject
    {
        public List<Space> SpaceList { get; set; } = new List<Space>();
    
        public List<Floor> Floors { get; set; } = new List<Floor>();
    
        public List<AirDevice> AirDevices { get; set; } = new List<AirDevice>();
    }
}
