/*
 * Lists how a function ended. Error, NoStatus and Cancelled are aliases of Failed, Unknown and
 * Cancel.
 */
namespace RenriRix.Enums
{
    public enum FunctionEndStatus
    {
        Unknown = 0,
        Failed = 1,
        Success = 2,
        PartialSuccess = 3,
        Switch = 4,
        Cancel = 5,
        Error = Failed,
        Installed = 6,
        NoStatus = Unknown,
        Cancelled = Cancel,
    }
}
