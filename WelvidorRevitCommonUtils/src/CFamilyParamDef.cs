using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// A family parameter to add: its name, its spec, its group and how it binds to categories
    /// (instance or type, default value, formula).
    /// </summary>
    public class CFamilyParamDef
    {
        public CFamilyParamDef(string name, ForgeTypeId specTypeId, ForgeTypeId groupTypeId)
        {
            this.name = name;
            this.specTypeId = specTypeId;
            this.groupTypeId = groupTypeId;
        }

        public string name { get; }
        public ForgeTypeId specTypeId { get; }
        public ForgeTypeId groupTypeId { get; }
        public List<CCategoryBinding> categoryBindings { get; } = new List<CCategoryBinding>();
        public List<CPartClassBinding> partClassBindings { get; } = new List<CPartClassBinding>();
    }
}
