// Stand-in for the AutoCAD .NET API (host not available here): the handler of an object event.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
}
