/*
 * Data carrier for one chosen fire-seal product. It holds quantities whose units are named in the
 * properties (VolumeL, LengthM, AreaSqM), an Amount count, flags for the product's kind and for
 * the opening shapes it is valid for, and a Size object. Nothing here keeps the flags or the
 * quantities consistent with each other.
 */
namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>A fire seal product chosen for one provision (UniqueId names the provision instance).</summary>
    public class ProvisionProduct
    {
        public string UniqueId { get; set; }
    
        public string ProductCode { get; set; }
    
        public string ProductDetail { get; set; }
    
        public double VolumeL { get; set; }
    
        public double LengthM { get; set; }
    
        public double AreaSqM { get; set; }
    
        public int Amount { get; set; }
    
        public bool AdjustSize { get; set; }
    
        public bool IsMepProduct { get; set; }
    
        public bool IsReservationProduct { get; set; }
    
        public bool IsValidCircular { get; set; }
    
        public bool IsValidCircularRes { get; set; }
    
        public bool IsValidRectangular { get; set; }
    
        public bool IsValidRectangularRes { get; set; }
    
        public bool IsValidRectangularCircular { get; set; }
    
        public ProvisionProductSize Size { get; set; }
    }
}
