namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>Size of a provision or of an MEP element through it, in millimetres.</summary>
    public class ProvisionMepSize
    {
        public double DiameterMm { get; set; }
    
        public double InnerDiameterMm { get; set; }
    
        public double OuterDiameterMm { get; set; }
    
        public double WidthMm { get; set; }
    
        public double HeightMm { get; set; }
    
        public double LengthMm { get; set; }

        /// <summary>A round size has a diameter; a rectangular one has width and height instead.</summary>
        public bool IsCircular => DiameterMm > 0;
    }
}
