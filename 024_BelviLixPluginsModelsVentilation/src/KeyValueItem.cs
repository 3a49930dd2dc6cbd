namespace BelviLix.Plugins.Models
{
    /// <summary>A named value written to a product parameter; Guid names a shared parameter.</summary>
    public class KeyValueItem
    {
        public string Item { get; set; }
    
        public string Value { get; set; }
    
        public string Guid { get; set; }
    
        public bool Shared { get; set; }
    
        public bool Visible { get; set; }
    }
}
