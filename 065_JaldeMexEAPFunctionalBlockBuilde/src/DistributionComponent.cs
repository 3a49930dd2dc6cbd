/*
 * Abstract base for distribution components. Its KnownType hook lets the data contract serializer
 * accept any subclass of it found in this assembly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    [KnownType("DerivedTypes")]
    public abstract class DistributionComponent : NetComponent, IFunctionalBunchIndicator
    {
        /// <summary>
        /// The KnownType attribute calls this private static method by name, so renaming it breaks
        /// serialization of subclasses.
        /// </summary>
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(DistributionComponent), Assembly.GetExecutingAssembly()).ToArray();
        }
    }
}
