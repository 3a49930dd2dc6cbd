/*
 * Abstract base for transformer components such as NetPowerTransformer. KnownType lists every
 * subclass in this assembly so the serializer accepts them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [KnownType("DerivedTypes")]
    [Serializable]
    public abstract class TransformerComponent : NetComponent
    {
    
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(TransformerComponent), Assembly.GetExecutingAssembly()).ToArray();
        }

         
    }
}
