using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The product database's ids that a product family (or a type, for system families) carries on
    /// itself, as its text parameters; a value set is written to the parameter.
    /// </summary>
    public class CMagiProductData
    {
        private readonly Element owner;

        public CMagiProductData(Element owner)
        {
            this.owner = owner;
        }

        /// <summary>The product family's id; null when the family has none.</summary>
        public string productFamilyId
        {
            get => read("magiProductFamilyId");
            set => setValue("magiProductFamilyId", value);
        }

        /// <summary>The id of the product's symbol (its system type); null when there is none.</summary>
        public string symbolId
        {
            get => read("magiSymbolId");
            set => setValue("magiSymbolId", value);
        }

        /// <summary>The product's database record, hex coded; null when there is none.</summary>
        public string qpdHex
        {
            get => read("magiQpdHex");
            set => setValue("magiQpdHex", value);
        }

        private string read(string name) => owner?.LookupParameter(name)?.AsString();

        private void setValue(string name, string text)
        {
            var parameter = owner?.LookupParameter(name);
            if (parameter != null && !parameter.IsReadOnly) parameter.Set(text);
        }
    }
}
