namespace BelviLix.Plugins.Models.Pump
{
    /// <summary>A pump variant: its height above the level (mm) and the piping system it joins.</summary>
    public class PumpVariant : ProductVariant
    {
        public float Offset { get; set; }
    
        public string SystemUniqueId { get; set; }
    }
}
