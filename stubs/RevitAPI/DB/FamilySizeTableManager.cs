// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FamilySizeTableManager, a family's lookup tables (CSV text) kept in memory by family.
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    public class FamilySizeTableManager : APIObject
    {
        private static readonly ConditionalWeakTable<Element, FamilySizeTableManager> managers = new ConditionalWeakTable<Element, FamilySizeTableManager>();
        private readonly Dictionary<string, string> tables = new Dictionary<string, string>();

        private FamilySizeTableManager() { }

        public static FamilySizeTableManager GetFamilySizeTableManager(Document document, ElementId familyId)
        {
            var family = document.GetElement(familyId);
            return family == null ? null : managers.GetValue(family, f => new FamilySizeTableManager());
        }

        public int NumberOfSizeTables => tables.Count;
        public ICollection<string> GetAllSizeTableNames() => new List<string>(tables.Keys);
        public bool HasSizeTable(string tableName) => tables.ContainsKey(tableName);

        public bool ExportSizeTable(string tableName, string filePath)
        {
            if (!tables.TryGetValue(tableName, out var text)) return false;
            File.WriteAllText(filePath, text);
            return true;
        }

        /// <summary>The table takes the file's name (without extension); a table of that name is replaced.</summary>
        public bool ImportSizeTable(Document document, string filePath, FamilySizeTableErrorInfo errorInfo)
        {
            if (!File.Exists(filePath)) return false;
            tables[Path.GetFileNameWithoutExtension(filePath)] = File.ReadAllText(filePath);
            return true;
        }

        public bool RemoveSizeTable(string tableName) => tables.Remove(tableName);
    }
}
