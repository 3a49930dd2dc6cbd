// Stand-in for the AutoCAD .NET API (host not available here): the handler of an erase event.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);
}
