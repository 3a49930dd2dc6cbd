// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPFamilyConnectorInfo, written from the add-ins' calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// The family connector behind a connector: the values of its connector parameters (load,
    /// power factor, voltage, poles, ...), by parameter id.
    /// </summary>
    public class MEPFamilyConnectorInfo : MEPConnectorInfo
    {
        private readonly Dictionary<long, ParameterValue> values;

        internal MEPFamilyConnectorInfo(Dictionary<long, ParameterValue> values) { this.values = values; }

        /// <summary>Null where the connector has no such parameter.</summary>
        public ParameterValue GetConnectorParameterValue(ElementId parameterId)
        {
            return values.TryGetValue(parameterId.Value, out ParameterValue value) ? value : null;
        }
    }
}
