/*
 * Command codes fall in bands 1-3, 11 and 21-22; None stays 0.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum DatasetManageCommand
    {
        None,
        Create = 1,
        Select,
        Disconnect,
        Export = 11,
        Apply = 21,
        Cancel = 22
    }
}
