// BelviLix element and calculation layer (Welvidor.BelviLix): the type of an assembly and its instances, kept once for each type until the cache is cleared.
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

        /// <summary>The instances of the assembly type.</summary>
        public List<Element> instanceElements => instances(assemblyType).Cast<Element>().ToList();

        /// <summary>The assembly type's wrapper, made once and kept until clearCache.</summary>
        public static CRevAssemblyType get(AssemblyType assemblyType)
        {
            if (!sm_cache.TryGetValue(assemblyType.UniqueId, out CRevAssemblyType type))
                sm_cache[assemblyType.UniqueId] = type = new CRevAssemblyType(assemblyType);
            return type;
        }

        public static void clearCache() => sm_cache.Clear();

        /// <summary>The naming category of the type's instances; INVALID when it has none.</summary>
        public static BuiltInCategory categoryOf(AssemblyType assemblyType)
        {
            AssemblyInstance first = instances(assemblyType).FirstOrDefault();
            return first == null ? BuiltInCategory.INVALID : new CRevAssemblyInstance(first).category;
        }

        private static IEnumerable<AssemblyInstance> instances(AssemblyType assemblyType)
            => new FilteredElementCollector(assemblyType.Document).OfClass(typeof(AssemblyInstance)).Cast<AssemblyInstance>()
                .Where(a => a.GetTypeId() == assemblyType.Id);
    }
}
