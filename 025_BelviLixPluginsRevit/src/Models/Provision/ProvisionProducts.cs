using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>The products to insert, the families they come from and the parameter names they are written under.</summary>
    public class ProvisionProducts : List<ProvisionProduct>
    {
        public List<FamilyInfo> FamilyInfo { get; set; } = new List<FamilyInfo>();
    
        public Dictionary<string, string> ParameterNames { get; set; } = new Dictionary<string, string>();
    }
}
