namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// How a family parameter is added for a part class: as an instance or type parameter, with a
    /// default value (as text, in the parameter's display unit) and a formula.
    /// </summary>
    public class CPartClassBinding
    {
        public CPartClassBinding(int partClass, bool isInstance, bool variesAcrossGroups, string defaultValue, string formula)
        {
            this.partClass = partClass;
            this.isInstance = isInstance;
            this.variesAcrossGroups = variesAcrossGroups;
            defaultValueStr = defaultValue;
            this.formula = formula;
        }

        public int partClass { get; }
        public bool isInstance { get; }
        public bool variesAcrossGroups { get; }
        public string defaultValueStr { get; }
        public string formula { get; }
    }
}
