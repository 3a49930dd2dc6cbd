namespace BelviLix.Plugins.Revit
{
    /// <summary>A connector to add to a placed product, and the system (id) it joins; empty for none.</summary>
    public class ConnectorTypeAndSystemId
    {
        public ConnectorTypeAndSystemId(ConnectorFamily.ConnectorType type, string systemId)
        {
            Type = type;
            SystemId = systemId;
        }

        public ConnectorFamily.ConnectorType Type { get; }

        public string SystemId { get; }
    }
}
