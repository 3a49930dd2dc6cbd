/*
 * Holds the version-1 schema identifier strings in GUID text form, one each for family, symbol and
 * instance data.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace DrareRex
{
    class SHSchemaVersion
    {
        #region V1
        public static string FamilySchema_V1 = "B45D6A84-BD37-42F3-81D8-43C4986BC8F9";
        public static string SymbolSchema_V1 = "936F32DB-67F0-4B58-ADDC-90711944FA8B";
        public static string InstanceSchema_V1 = "7CF7DE13-9DE9-4D08-AA6C-C05977A452C5";
        #endregion V1
    }
}
