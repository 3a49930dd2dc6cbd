// Stand-in for the Revit API (host program, not served): a document's hash code, one of its own for each document of the
// session (the support-hanger add-in keys its instance database by it), however the run-time places the objects.
using System.Threading;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private static int lastHashCode;
        private readonly int hashCode = Interlocked.Increment(ref lastHashCode);

        public override int GetHashCode() => hashCode;
    }
}
