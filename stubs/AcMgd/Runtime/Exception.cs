// Stand-in for the AutoCAD .NET API (host not available here): the host's exception, carrying an ErrorStatus.
namespace Autodesk.AutoCAD.Runtime
{
    public class Exception : System.Exception
    {
        public ErrorStatus ErrorStatus { get; }

        public Exception(ErrorStatus status) : base(status.ToString()) { ErrorStatus = status; }
        public Exception(ErrorStatus status, string message) : base(message) { ErrorStatus = status; }
    }
}
