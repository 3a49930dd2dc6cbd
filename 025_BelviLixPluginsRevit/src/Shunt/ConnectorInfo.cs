using Autodesk.Revit.DB;

namespace BelviLix.Plugins.Revit.Shunt
{
    /// <summary>
    /// Which circuit of a shunt a piping connector belongs to, as the shunt family describes its
    /// connectors ("Primary ..." or "Secondary ...").
    /// </summary>
    public class ConnectorInfo
    {
        public bool isPrimaryCircuit { get; private set; }

        /// <summary>The connector's circuit, or null when its description names none.</summary>
        public static ConnectorInfo Get(Connector connector)
        {
            var description = connector?.Description ?? string.Empty;
            if (description.IndexOf("primary", System.StringComparison.OrdinalIgnoreCase) >= 0)
                return new ConnectorInfo { isPrimaryCircuit = true };
            if (description.IndexOf("secondary", System.StringComparison.OrdinalIgnoreCase) >= 0)
                return new ConnectorInfo { isPrimaryCircuit = false };
            return null;
        }
    }
}
