/*
 * Abstract base for load components. It exposes its subclasses in this assembly as known types, so
 * DataContractSerializer can handle them through a LoadComponent reference.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    [KnownType("DerivedTypes")]
    public abstract class LoadComponent : NetComponent, IFunctionalBunchIndicator
    {

        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(LoadComponent), Assembly.GetExecutingAssembly()).ToArray();
        }
    }
}
