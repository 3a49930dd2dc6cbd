/*
 * Abstract base for power compensators such as NetCapacitor, also marked
 * IFunctionalBunchIndicator. KnownType sends the serializer to DerivedTypes, which asks
 * ReflectionUtility for derived types in the executing assembly.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    [KnownType("DerivedTypes")]
    public abstract class PowerCompensator : NetComponent, IFunctionalBunchIndicator
    {
        protected PowerCompensator():base()
        {
        }
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(LoadComponent), Assembly.GetExecutingAssembly()).ToArray();
        }
    }
}
