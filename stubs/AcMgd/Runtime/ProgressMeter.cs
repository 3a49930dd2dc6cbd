// Stand-in for the AutoCAD .NET API (host not available here): the status-bar progress meter; prints its label and keeps the count.
namespace Autodesk.AutoCAD.Runtime
{
    public class ProgressMeter : System.IDisposable
    {
        public int Limit { get; private set; }
        public int Position { get; private set; }

        public void SetLimit(int max) { Limit = max; }
        public void Start() { Position = 0; }
        public void Start(string label) { Position = 0; System.Console.WriteLine(label); }
        public void MeterProgress() { Position++; }
        public void Stop() { }
        public void Dispose() { }
    }
}
