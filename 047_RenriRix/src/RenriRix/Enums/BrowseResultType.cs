/*
 * Lists outcomes of a browse operation, with Unknown as zero.
 */
namespace RenriRix.Enums
{
    public enum BrowseResultType
    {
        Unknown = 0,
        Success = 1,
        Failed = 2,
        Switch = 3,
        Cancel = 4,
        UrlToEmbed = 5,
        External = 6
    }
}
