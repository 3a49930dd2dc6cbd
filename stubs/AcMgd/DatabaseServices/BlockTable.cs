// Stand-in for the AutoCAD .NET API (host not available here): the table of block definitions.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockTable : SymbolTable
    {
    }
}
