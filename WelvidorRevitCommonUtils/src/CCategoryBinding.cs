using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// How a shared parameter is bound to a category: as an instance or type parameter, with a
    /// default value (as text) and a formula.
    /// </summary>
    public class CCategoryBinding
    {
        public CCategoryBinding(BuiltInCategory category, bool isInstance, bool variesAcrossGroups, string defaultValue, string formula)
        {
            this.category = category;
            this.isInstance = isInstance;
            this.variesAcrossGroups = variesAcrossGroups;
            defaultValueStr = defaultValue;
            this.formula = formula;
        }

        public CCategoryBinding(BuiltInCategory category, bool isInstance, bool variesAcrossGroups, string defaultValue)
            : this(category, isInstance, variesAcrossGroups, defaultValue, null)
        {
        }

        /// <summary>A number default, with the unit it is given in.</summary>
        public CCategoryBinding(BuiltInCategory category, bool isInstance, bool variesAcrossGroups, double defaultValue, ForgeTypeId unit, string formula)
            : this(category, isInstance, variesAcrossGroups, defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture), formula)
        {
            this.unit = unit;
        }

        public ForgeTypeId unit { get; }

        public BuiltInCategory category { get; }
        public bool isInstance { get; }
        public bool variesAcrossGroups { get; }
        public string defaultValueStr { get; }
        public string formula { get; }
    }
}
