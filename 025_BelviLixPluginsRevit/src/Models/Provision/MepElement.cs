namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>A pipe, duct or cable tray that runs through a provision.</summary>
    public class MepElement
    {
        public long Id { get; set; }
    
        public string UniqueId { get; set; }
    
        public string Category { get; set; }
    
        public string Description { get; set; }
    
        public string MaterialCode { get; set; }
    
        public ProvisionMepSize Size { get; set; }
    
        public MepInsulation Insulation { get; set; }

        /// <summary>Angle between the element and the provision's axis, in degrees.</summary>
        public double AngleDeg { get; set; }
    }
}
