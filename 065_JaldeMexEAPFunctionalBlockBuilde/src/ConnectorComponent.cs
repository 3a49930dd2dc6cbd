/*
 * Abstract base for connector components. Its KnownType attribute makes the data contract
 * serializer call DerivedTypes, which reflects over the executing assembly for ConnectorComponent
 * subclasses.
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
    public abstract class ConnectorComponent : NetComponent
    {
        protected ConnectorComponent()
            : base()
        {
        }
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(ConnectorComponent), Assembly.GetExecutingAssembly()).ToArray();
        }
    }
}
