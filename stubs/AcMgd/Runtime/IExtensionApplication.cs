// Stand-in for the AutoCAD .NET API (host not available here): the start-up and shut-down hooks of a loaded plug-in.
namespace Autodesk.AutoCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }
}
