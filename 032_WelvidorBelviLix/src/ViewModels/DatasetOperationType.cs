/*
 * Dataset operations numbered 0 to 6 in declaration order, None first.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum DatasetOperationType
    {
        None = 0,
        Status,
        Create,
        Select,
        Disconnect,
        Export,
        Import
    }
}
