//using Welvidor.Electrical;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    /// <summary>
    /// Network for a sub-panel: devices come only from the panels below it, by whole or partial
    /// circuit.
    /// </summary>
    public class SchematicDeviceNetworkForSubPanel : SchematicDeviceNetwork
    {
        public SchematicDeviceNetworkForSubPanel(SchematicPanel mainPanelIn, Settings defaultSettingsIn) : base(mainPanelIn, defaultSettingsIn)
        {
        }

        /// <summary>
        /// Walks each direct sub-panel in list order; with no sub-panels nothing is collected.
        /// </summary>
        protected override void CollectDevicesByPanel(SchematicPanel schematicPanel)
        {
            // don't need to add the panel here, as they will return with their own arrangement algorithm
            schematicPanel.SchematicSubPanels.ForEach(GetDevicesByPanel);
        }

        protected override void CollectDevicesByPanelByPartialCircuits(SchematicPanel schematicPanel)
        {
            // don't need to add the panel here, as they will return with their own arrangement algorithm
            schematicPanel.SchematicSubPanels.ForEach(GetDevicesByPanelByPartialCircuits);
        }
    }
}
