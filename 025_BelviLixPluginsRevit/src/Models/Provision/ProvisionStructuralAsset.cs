/*
 * Holds a single value, DensityKgM3, for a structural element's material.
 */
namespace BelviLix.Plugins.Models.Provision
{
    public class ProvisionStructuralAsset
    {
        public double DensityKgM3 { get; set; }
    }
}
