using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The family parameters to add to a family document, by name, each bound to the part classes
    /// it is added for. Parameters are added first, then their formulas, since formulas refer to them.
    /// Failures are counted and described in errCount and errInfo.
    /// </summary>
    public class CFamilyDocument
    {
        private readonly Document document;
        private readonly StringBuilder errors = new StringBuilder();

        public CFamilyDocument(RevitApplication application, Document document)
        {
            this.document = document;
        }

        public Dictionary<string, CFamilyParamDef> FamilyParams { get; } = new Dictionary<string, CFamilyParamDef>();
        public int errCount { get; private set; }
        public string errInfo => errors.ToString();

        /// <summary>Adds each parameter bound to the part class that the family lacks, with its default value.</summary>
        public bool addParameters(BuiltInCategory category, int partClass)
        {
            bool status = true;
            FamilyManager manager = document.FamilyManager;
            foreach (var (def, binding) in bound(partClass))
            {
                FamilyParameter parameter = manager.get_Parameter(def.name);
                if (parameter != null)
                {
                    continue;
                }
                try
                {
                    parameter = manager.AddParameter(def.name, def.groupTypeId, def.specTypeId, binding.isInstance);
                    if (!string.IsNullOrEmpty(binding.defaultValueStr)
                        && double.TryParse(binding.defaultValueStr, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                    {
                        manager.Set(parameter, value);
                    }
                }
                catch (Autodesk.Revit.Exceptions.ApplicationException ex)
                {
                    error(def.name, ex.Message);
                    status = false;
                }
            }
            return status;
        }

        /// <summary>Sets the formula of each bound parameter that has one.</summary>
        public bool addFormulaToFamilyParameters(BuiltInCategory category, int partClass)
        {
            bool status = true;
            FamilyManager manager = document.FamilyManager;
            foreach (var (def, binding) in bound(partClass).Where(b => !string.IsNullOrEmpty(b.Item2.formula)))
            {
                FamilyParameter parameter = manager.get_Parameter(def.name);
                if (parameter == null)
                {
                    error(def.name, "parameter missing for its formula");
                    status = false;
                    continue;
                }
                manager.SetFormula(parameter, binding.formula);
            }
            return status;
        }

        private IEnumerable<(CFamilyParamDef, CPartClassBinding)> bound(int partClass)
        {
            foreach (CFamilyParamDef def in FamilyParams.Values)
            {
                CPartClassBinding binding = def.partClassBindings.FirstOrDefault(b => b.partClass == partClass);
                if (binding != null)
                {
                    yield return (def, binding);
                }
            }
        }

        private void error(string name, string message)
        {
            errCount++;
            errors.AppendLine(name + ": " + message);
        }
    }
}
