/*
 * Abstract base for MV protection components with the same known-type hook. Unlike the load and
 * distribution bases, it does not implement IFunctionalBunchIndicator.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    [KnownType("DerivedTypes")]
    public abstract class MVProtectionComponent : NetComponent
    {
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(MVProtectionComponent), Assembly.GetExecutingAssembly()).ToArray();
        }
    }
}
