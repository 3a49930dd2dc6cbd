using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>A provision for void placed in the model, with the MEP and structural elements it joins.</summary>
    public class ProvisionForVoid
    {
        public string UniqueId { get; set; }
    
        public string Type { get; set; }
    
        public bool? Automatic { get; set; }
    
        public string FireRating { get; set; }
    
        public ProvisionLocation Location { get; set; }
    
        public ProvisionMepSize Size { get; set; }
    
        public List<MepElement> MepElements { get; set; } = new List<MepElement>();
    
        public List<StructuralElement> StructuralElements { get; set; } = new List<StructuralElement>();
    }
}
