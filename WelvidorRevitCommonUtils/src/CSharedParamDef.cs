using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// A shared parameter definition and the categories it is bound to.
    /// </summary>
    public class CSharedParamDef
    {
        public CSharedParamDef(string name, Guid guid, ForgeTypeId type, bool visible, ForgeTypeId group, bool userModifiable,
            string description, object data, List<CCategoryBinding> bindings)
        {
            this.name = name;
            this.guid = guid;
            this.type = type;
            this.visible = visible;
            this.group = group;
            this.userModifiable = userModifiable;
            this.description = description;
            this.data = data;
            this.bindings = bindings ?? new List<CCategoryBinding>();
        }

        public string name { get; }
        public Guid guid { get; }
        public ForgeTypeId type { get; }
        public bool visible { get; }
        public ForgeTypeId group { get; }
        public bool userModifiable { get; }
        public string description { get; }
        /// <summary>Additional data kept with the definition.</summary>
        public object data { get; }
        public List<CCategoryBinding> bindings { get; }

        /// <summary>
        /// The binding for the category; a type binding with no default when there is none.
        /// </summary>
        public bool isValidProjectCategory(long category)
        {
            return bindings.Any(b => (long)b.category == category);
        }

        public CCategoryBinding categoryBinding(BuiltInCategory category)
        {
            return bindings.FirstOrDefault(b => b.category == category) ?? new CCategoryBinding(category, true, false, null, string.Empty);
        }
    }
}
