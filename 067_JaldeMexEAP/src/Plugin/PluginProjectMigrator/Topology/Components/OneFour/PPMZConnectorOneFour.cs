/*
 * Declares the one-four migration component for the ZConnector key. Its Migrate override calls
 * only the base. It therefore copies the attributes and insertion point like the components that
 * do not override.
 */
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using System.Windows;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneFour
{
    public class PPMZConnectorOneFour : PPMComponentOneFour, IZConnectorBase
    {
        public override NetBlockNameEnumerator Key
        {
            get { return NetBlockNameEnumerator.ZConnector; }
        }

        public override void Migrate(PPMMigrateParams param)
        {
            //Migration common properties
            base.Migrate(param);
        }
    }
}
