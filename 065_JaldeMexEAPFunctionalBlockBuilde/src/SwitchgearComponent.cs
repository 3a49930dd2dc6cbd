/*
 * Abstract base for switchgear components, which FunctionalBunchFactory detects with an is test.
 * KnownType makes the serializer call DerivedTypes for SwitchgearComponent subclasses found in the
 * executing assembly.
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
    public abstract class SwitchgearComponent : NetComponent
    {
        protected SwitchgearComponent():base()
        {
        }
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(SwitchgearComponent), Assembly.GetExecutingAssembly()).ToArray();
        }
    }
}
