/*
 * Single request kind, DocumentList, with value 0 as the default.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum DatasetVmRequest
    {
        DocumentList
    }
}
