/*
 * Connector component with the code "ZC" and a DefaultHeight that starts at 0. KnownType lists any
 * subclasses in this assembly so they can be serialized in its place.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [KnownType("DerivedTypes")]
    [Serializable]
    public class ZConnector : ConnectorComponent
    {
      
        public double DefaultHeight { get; set; }

        public ZConnector()
        {
            this.DefaultHeight = 0;
        }

        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(ZConnector), Assembly.GetExecutingAssembly()).ToArray();
        }

        public override string Code
        {
            get { return "ZC"; }
        }
    }
}
