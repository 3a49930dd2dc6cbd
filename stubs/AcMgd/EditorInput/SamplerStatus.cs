// Stand-in for the AutoCAD .NET API (host not available here): what a jig's sampler saw.
namespace Autodesk.AutoCAD.EditorInput
{
    public enum SamplerStatus
    {
        OK = 0,
        NoChange = 1,
        Cancel = 2
    }
}
