using BelviLix.Plugins.Models;

namespace BelviLix.Plugins.Models.Spaces
{
    /// <summary>A placed climate beam with its heating and cooling power and piping systems.</summary>
    public class ClimateBeamInstance : AirDeviceInstance
    {
        public double HeatingPower { get; set; }
    
        public double CoolingPower { get; set; }
    
        public BelviLixProjectSystem HeatingSystem { get; set; }
    
        public BelviLixProjectSystem HeatingRetSystem { get; set; }
    
        public BelviLixProjectSystem CoolingSystem { get; set; }
    
        public BelviLixProjectSystem CoolinRetSystem { get; set; }
    }
}
