using System.Collections.Generic;
using BelviLix.Plugins.Models;

namespace BelviLix.Plugins.Models.Spaces
{
    /// <summary>A room of the model as the plug-in sees it: its outline, height, demands and placed products.</summary>
    public class Space
    {
        public string Id { get; set; }
    
        public string Name { get; set; }
    
        public double SupplyAirFlow { get; set; }
    
        public double ExtractAirflow { get; set; }
    
        public double CoolingDemand { get; set; }
    
        public double HeatingDemand { get; set; }
    
        public double Height { get; set; }
    
        public double CeilingHeight { get; set; }
    
        public List<SpaceCurve> Curves { get; set; }
    
        public object Level { get; set; }
    
        public List<ProductInstance> ProductInstances { get; set; }
    }
}
