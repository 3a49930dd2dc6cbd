/*
 * Data carrier with settable properties only: a unique id, the insulation, material and coating
 * codes, a description, and ThicknessMm.
 */
namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>The insulation of an MEP element through a provision.</summary>
    public class MepInsulation
    {
        public string UniqueId { get; set; }
    
        public string Code { get; set; }
    
        public string Description { get; set; }
    
        public string NationalCode { get; set; }
    
        public string MaterialCode { get; set; }
    
        public string CoatingMaterialCode { get; set; }
    
        public double ThicknessMm { get; set; }
    }
}
