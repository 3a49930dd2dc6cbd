namespace BelviLix.Plugins.Models
{
    /// <summary>
    /// The 2D symbol drawn for a product in plan views: its symbol id, and the family file and
    /// series it is downloaded from.
    /// </summary>
    public class Symbol2D
    {
        public string Id { get; set; } = string.Empty;

        public string RfaFilename { get; set; } = string.Empty;

        public string SeriesId { get; set; } = string.Empty;
    }
}
