/*
 * Identifies named target URLs such as search, help pages and release notes. An unset value is
 * zero, which means DalneNexSearch.
 */
namespace RenriRix.Enums
{
    public enum DalneNexUrl
    {
        DalneNexSearch = 0,
        DalneNexSearchRevit = 1,
        QpdApi = 2,
        DalneNexHelp = 3,
        DalneNexSettingsHelp = 4,
        DalneNexMultiInsertHelp = 5,
        ReleaseNotesCurrent = 6,
        ReleaseNotesLatest = 7,
        TalleLorHelp = 8
    }
}
