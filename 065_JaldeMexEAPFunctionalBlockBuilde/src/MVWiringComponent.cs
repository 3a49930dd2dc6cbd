/*
 * Abstract base for medium-voltage wiring components such as NetMVCable. KnownType points to
 * DerivedTypes, which lists every subclass in this assembly so the serializer accepts them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
 

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [KnownType("DerivedTypes")]
    [Serializable]
    public abstract class MVWiringComponent : NetComponent
    {
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof (MVWiringComponent), Assembly.GetExecutingAssembly()).ToArray();
        }
    }
}
