using BelviLix.Plugins.Revit.ProvisionForVoid;

namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>A provision product family file and the shape it serves.</summary>
    public class FamilyInfo
    {
        public string Name { get; set; }
    
        public string FilePath { get; set; }
    
        public FamilyType Type { get; set; }
    }
}
