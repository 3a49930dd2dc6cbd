// Stand-in for the AutoCAD .NET API (host not available here): how a prompt ended.
namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        None = 5000,
        Keyword = -5005,
        Cancel = -5002,
        Error = -5001,
        OK = 5100
    }
}
