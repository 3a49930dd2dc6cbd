using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    public partial class CMagiProductData
    {
        private readonly Family family;

        /// <summary>The id of the symbol the family is drawn with, kept on the family; null when it has none.</summary>
        public string symbolId
        {
            get => family?.LookupParameter("magiSymbolId")?.AsString();
            set => family?.LookupParameter("magiSymbolId")?.Set(value);
        }
    }
}
