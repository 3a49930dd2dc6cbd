/*
 * Data carrier for a wall or floor: unique id, name, material name, category and class, and fire
 * rating as strings; StructuralAsset stays null until it is set.
 */
namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>The wall or floor a provision goes through.</summary>
    public class StructuralElement
    {
        public string UniqueId { get; set; }
    
        public string Name { get; set; }
    
        public string MaterialName { get; set; }
    
        public string MaterialCategory { get; set; }
    
        public string MaterialClass { get; set; }
    
        public string FireRating { get; set; }
    
        public ProvisionStructuralAsset StructuralAsset { get; set; }
    }
}
