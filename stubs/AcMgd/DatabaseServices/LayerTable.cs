// Stand-in for the AutoCAD .NET API (host not available here): the table of layers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class LayerTable : SymbolTable
    {
    }
}
