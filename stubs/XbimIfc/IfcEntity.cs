// Stand-in for the IFC model library (Xbim.Ifc, not served): one entity instance of an IFC (STEP) file, as read.
using System.Collections.Generic;

namespace Xbim.Ifc
{
    public class IfcEntity
    {
        public IfcEntity(int entityLabel, string expressType, IList<object> arguments)
        {
            EntityLabel = entityLabel;
            ExpressType = expressType;
            Arguments = arguments;
        }

        /// <summary>The number after '#'.</summary>
        public int EntityLabel { get; private set; }

        /// <summary>The entity's type name in upper case, e.g. IFCPIPESEGMENT.</summary>
        public string ExpressType { get; private set; }

        /// <summary>
        /// The attribute values in order: string for text, double for a number, string with its dots for an
        /// enumeration (".T."), IfcReference for '#n', a list for '( ... )', null for '$' and '*'. A typed value
        /// such as IFCLENGTHMEASURE(25.) gives its inner value.
        /// </summary>
        public IList<object> Arguments { get; private set; }
    }
}
