/*
 * Lists internal custom commands; the members after Unknown take consecutive values from 1.
 */
namespace RenriRix.Enums
{
    enum CustomCommand
    {
        Unknown = 0,
        CopyURL,
        NavigateToUrlFromClipboard,
        CopyEODLLVersion,
        CopyEODLLDirectoryPath,
        CopyRunDirectoryPath,
        CopyTempDirectoryPath
    }
}
