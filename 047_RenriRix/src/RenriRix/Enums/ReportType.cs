/*
 * Classifies a user report as an issue or a suggestion.
 */
namespace RenriRix.Enums
{
    public enum ReportType
    {
        Unknown=0,
        Issue = 1,
        Suggestion = 2

    }
}
