using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Adds parameters to a family document (inside the caller's transaction).
    /// </summary>
    public class CParameterManager
    {
        private readonly Document familyDocument;

        public CParameterManager(Document familyDocument)
        {
            this.familyDocument = familyDocument;
        }

        /// <summary>
        /// The family's parameter of that name, added when missing, as an instance parameter
        /// when its first binding says so; the binding's formula is set on it.
        /// </summary>
        public FamilyParameter addFamilyParameter(CFamilyParamDef definition)
        {
            var manager = familyDocument.FamilyManager;
            var binding = definition.categoryBindings.FirstOrDefault();
            var parameter = manager.get_Parameter(definition.name)
                ?? manager.AddParameter(definition.name, definition.groupTypeId, definition.specTypeId, binding?.isInstance ?? false);
            if (!string.IsNullOrEmpty(binding?.formula))
            {
                manager.SetFormula(parameter, binding.formula);
            }
            return parameter;
        }
    }
}
