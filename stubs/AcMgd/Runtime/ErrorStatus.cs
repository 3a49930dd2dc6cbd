// Stand-in for the AutoCAD .NET API (host not available here): the failure codes of the host's exceptions.
namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus
    {
        OK = 0,
        InvalidInput,
        KeyNotFound,
        DuplicateKey,
        NullObjectId,
        WasErased,
        NotOpenForWrite,
        FileNotFound,
        NoActiveTransactions,
        InvalidDwgVersion
    }
}
