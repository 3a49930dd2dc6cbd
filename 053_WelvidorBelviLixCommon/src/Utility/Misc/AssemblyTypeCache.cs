using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Store type in Dictionary with fullname.
    /// </summary>
    public class AssemblyTypeCache
    {
        private Dictionary<string, Type> typeDict;

        private AssemblyTypeCache()
        {
            typeDict = new Dictionary<string, Type>(200);
        }

        /// <summary>
        /// Create AssemblyTypeCache object from Assembly.
        /// </summary>
        /// <param name="asm">Source assembly.</param>
        /// <returns>AssemblyCache object.</returns>
        public static AssemblyTypeCache Create(Assembly asm)
        {
            AssemblyTypeCache ac = new AssemblyTypeCache();

            IEnumerable<Type> types = GetLoadableTypes(asm);
            types.ToList().ForEach(t =>
            {
                // Types with a null or empty FullName are skipped and can never be found by
                // FindType.
                if (!string.IsNullOrEmpty(t.FullName))
                {
                    // Dictionary.Add throws on a repeated key, which would make the whole Create
                    // call fail.
                    ac.typeDict.Add(t.FullName, t);
                }
            });

            return ac;
        }

        /// <summary>
        /// Provide all types in cache.
        /// </summary>
        /// <returns>IEnumerable of Types.</returns>
        public IEnumerable<Type> LoadableTypes()
        {
            // Returns a copy, so callers cannot change the cache.
            return typeDict.Values.ToList();
        }

        /// <summary>
        /// Find Type with type fullname.
        /// </summary>
        /// <param name="fullName">Type fullname.</param>
        /// <returns>Type object if typename is found. If not returns null.</returns>
        public Type FindType(string fullName)
        {
            Type result;
            // TryGetValue leaves result null when the name is missing. A null fullName throws.
            typeDict.TryGetValue(fullName, out result);
            return result;
        }

        /// <summary>
        /// Find all subtypes of provided baseType.
        /// </summary>
        /// <param name="baseType">Base type for which all subtypes are sought.</param>
        /// <returns>Subtypes of provided baseType. If subtypes are not found empty IEnumerable is returned.</returns>
        public IEnumerable<Type> FindSubTypesOf(Type baseType)
        {
            // The base type itself is excluded. Implementers of an interface and abstract subtypes
            // are included. Evaluated lazily on each enumeration.
            return typeDict.Values.Where(t => t != null && !t.Equals(baseType) && baseType.IsAssignableFrom(t));
        }

        /// <summary>
        /// Return all types inside the provided assembly.
        /// </summary>
        /// <param name="assembly">Assembly instance.</param>
        /// <returns>All types in the provided assembly or an empty IEnumerable if no type is found. </returns>
        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // On partial load failure, the exception holds the loaded types plus nulls for the
                // failed ones. Keeping the non-null ones caches a partial set instead of throwing.
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
