/*
 * Chooses how a message is shown. None is an alias of Hide, and MessageBox is an alias of
 * ForceDialog.
 */
namespace RenriRix.Enums
{
    public enum MessageViewMethod
    {
        Hide = 0,
        None = Hide,
        DefaultForLevel = 1,
        PreferInfoBar = 2,
        PreferDialog = 3,
        ForceInfoBar = 4,
        ForceDialog = 5,
        BelviLixContainedDialog = 6,
        MessageBox = ForceDialog
    }
}
