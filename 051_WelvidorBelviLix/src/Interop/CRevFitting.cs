// BelviLix element and calculation layer (Welvidor.BelviLix): a fitting family's lookup (size) table, renamed.
using System.IO;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static class CRevFitting
    {
        /// <summary>
        /// Renames the family's lookup table: exported under the new name, imported, and the old
        /// table removed. False when the family has no table of the old name or a step fails.
        /// </summary>
        public static bool renameLookupTable(FamilySymbol symbol, string before, string after)
        {
            Document document = symbol.Document;
            FamilySizeTableManager manager = FamilySizeTableManager.GetFamilySizeTableManager(document, symbol.Family.Id);
            if (manager == null || string.IsNullOrEmpty(before) || string.IsNullOrEmpty(after) || !manager.HasSizeTable(before))
            {
                return false;
            }
            string path = Path.Combine(Path.GetTempPath(), after + ".csv");
            try
            {
                return manager.ExportSizeTable(before, path)
                    && manager.ImportSizeTable(document, path, new FamilySizeTableErrorInfo())
                    && manager.RemoveSizeTable(before);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
