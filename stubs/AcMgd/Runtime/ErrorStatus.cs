// Stand-in for the AutoCAD .NET API (host not available here): the failure codes of the host's exceptions.
namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus
    {
        InvalidInput = 1,
        KeyNotFound,
        DuplicateKey,
        NullObjectId,
        WasErased,
        FileNotFound,
        NoActiveTransactions
    }
}
