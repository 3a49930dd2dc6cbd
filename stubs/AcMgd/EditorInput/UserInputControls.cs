// Stand-in for the AutoCAD .NET API (host not available here): input a jig prompt accepts.
namespace Autodesk.AutoCAD.EditorInput
{
    [System.Flags]
    public enum UserInputControls
    {
        Accept3dCoordinates = 0x80,
        NullResponseAccepted = 0x8
    }
}
