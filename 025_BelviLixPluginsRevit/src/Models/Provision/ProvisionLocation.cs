namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>Insertion point of a provision, in model units.</summary>
    public class ProvisionLocation
    {
        public double X { get; set; }
    
        public double Y { get; set; }
    
        public double Z { get; set; }
    }
}
