// BelviLix element and calculation layer (Welvidor.BelviLix): an assembly type with its instances; one per type while the cache lasts.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevAssemblyType
    {
        private static readonly Dictionary<string, CRevAssemblyType> sm_cache = new Dictionary<string, CRevAssemblyType>();

        public CRevAssemblyType(AssemblyType assemblyType)
        {
            this.assemblyType = assemblyType;
        }

        public AssemblyType assemblyType { get; }

        /// <summary>The assembly instances of the type.</summary>
        public List<Element> instanceElements => new FilteredElementCollector(assemblyType.Document).OfClass(typeof(AssemblyInstance))
            .Where(e => e.GetTypeId() == assemblyType.Id).ToList();

        /// <summary>The assembly type's wrapper, kept until the cache is cleared.</summary>
        public static CRevAssemblyType get(AssemblyType assemblyType)
        {
            if (!sm_cache.TryGetValue(assemblyType.UniqueId, out var type) || !type.assemblyType.IsValidObject)
            {
                sm_cache[assemblyType.UniqueId] = type = new CRevAssemblyType(assemblyType);
            }
            return type;
        }

        public static void clearCache() => sm_cache.Clear();

        /// <summary>The assembly type's naming category.</summary>
        public static BuiltInCategory categoryOf(AssemblyType assemblyType)
            => assemblyType.Category == null ? BuiltInCategory.INVALID : (BuiltInCategory)assemblyType.Category.Id.IntegerValue;
    }
}
