// Stand-in for the AutoCAD .NET API (host not available here): the status-bar progress meter; it prints
// its label when started.
namespace Autodesk.AutoCAD.Runtime
{
    public class ProgressMeter : System.IDisposable
    {
        public void SetLimit(int max) { }
        public void Start(string label) => System.Console.WriteLine(label);
        public void MeterProgress() { }
        public void Stop() { }
        public void Dispose() { }
    }
}
