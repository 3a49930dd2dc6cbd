namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>Outer and inner size of a fire seal product, in millimetres.</summary>
    public class ProvisionProductSize
    {
        public double DiameterOuterMm { get; set; }
    
        public double DiameterInnerMm { get; set; }
    
        public double WidthOuterMm { get; set; }
    
        public double WidthInnerMm { get; set; }
    
        public double HeightOuterMm { get; set; }
    
        public double HeightInnerMm { get; set; }
    
        public double LengthMm { get; set; }
    }
}
