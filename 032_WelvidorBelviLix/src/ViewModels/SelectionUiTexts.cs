/*
 * Text ids 0 to 8 for the selection save/load UI, usable as IRevTextLocalization keys.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum SelectionUiTexts
    {
        Header,
        TextBlock,
        SaveButton,
        SaveAsButton,
        LoadButton,
        FilePathError,
        DirNotExistsError,
        EmptyFileNameError,
        InvalidExtensionError
    }
}
