/*
 * Tool groups are numbered from 1, so zero matches no named group.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum DatasetToolGroup
    {
        Connect = 1,
        Manage,
        Apply
    }
}
