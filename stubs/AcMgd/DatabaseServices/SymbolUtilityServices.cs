// Stand-in for the AutoCAD .NET API (host not available here): lookups of standard symbols.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public static class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database database) =>
            ((BlockTable)database.Find(database.BlockTableId))[BlockTableRecord.ModelSpace];
    }
}
