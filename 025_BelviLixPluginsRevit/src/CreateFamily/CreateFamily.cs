namespace BelviLix.Plugins.Revit.CreateFamily
{
    /// <summary>
    /// Request to the family creator, handed to it as XML: the product class, data file and
    /// dictionary, the product, the family templates, the model parameters and the family name.
    /// </summary>
    public class CreateFamily
    {
        public QpdClass QpdClass { get; set; }
    
        public DdqFile DdqFile { get; set; }
    
        public QpdFile QpdFile { get; set; }
    
        public string ProductId { get; set; }
    
        public string TemplateFolder { get; set; }
    
        public string QmodelParams { get; set; }
    
        public string RfaName { get; set; }
    }
}
