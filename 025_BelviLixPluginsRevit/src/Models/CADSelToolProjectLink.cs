namespace BelviLix.Plugins.Models
{
    /// <summary>The selection tool project linked to the CAD project, kept in the project's extensible storage.</summary>
    public class CADSelToolProjectLink
    {
        public string StorageGuid { get; set; }
    
        public string StorageName { get; set; }
    
        public string FieldName { get; set; }
    
        public string FieldNameProjExtId { get; set; }
    
        public string ProjectId { get; set; }
    
        public string ProjectExternalId { get; set; }
    }
}
