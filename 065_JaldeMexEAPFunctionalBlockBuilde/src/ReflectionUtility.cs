namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
   
    /// <summary>
    /// Reflection utility
    /// </summary>
    public static class ReflectionUtility
    {
        /// <summary>
        /// method to Get derived types
        /// </summary>
        /// <param name="baseType"></param>
        /// <param name="assembly"></param>
        /// <returns></returns>
        public static IEnumerable<Type> GetDerivedTypes(this Type baseType, Assembly assembly)
        {
            // IsSubclassOf excludes baseType itself and interface implementers; GetTypes runs now,
            // but the filter runs only when the result is enumerated.
            var derivedTypes = assembly.GetTypes().Where(t => t.IsSubclassOf(baseType));

            return derivedTypes;
        }
    }
}
