namespace BelviLix.Plugins.Models.Hood
{
    /// <summary>
    /// A kitchen hood chosen for insertion: its product data file and top offset (mm).
    /// </summary>
    public class Hood
    {
        public string QpdTempFileName { get; set; }

        public int TopOffset { get; set; }
    }
}
