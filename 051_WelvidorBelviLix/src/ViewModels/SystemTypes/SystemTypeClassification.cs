namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The national classification of a system type: classification, class, type, code and
    /// abbreviation, as its shared parameters hold them.
    /// </summary>
    public class SystemTypeClassification
    {
        public string Classification { get; set; } = string.Empty;

        public string Class { get; set; } = string.Empty;

        public string Type { get; set; } = string.Empty;

        public string Code { get; set; } = string.Empty;

        public string Abbreviation { get; set; } = string.Empty;

        public bool SameAs(SystemTypeClassification other)
        {
            return other != null && Classification == other.Classification && Class == other.Class
                && Type == other.Type && Code == other.Code && Abbreviation == other.Abbreviation;
        }
    }
}
