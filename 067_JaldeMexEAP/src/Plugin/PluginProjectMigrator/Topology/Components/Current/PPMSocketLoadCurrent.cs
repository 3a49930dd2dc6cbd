/*
 * Identifies the socket load block during current-format migration. Key returns NetSocket, and all
 * other behaviour is inherited unchanged from PPMComponentCurrent.
 */
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.NetUI.ComponentBase;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Current
{
    public class PPMSocketLoadCurrent : PPMComponentCurrent, ISocketLoadBase
	{
        public override NetBlockNameEnumerator Key
        {
            get
            {
                return NetBlockNameEnumerator.NetSocket;
            }
        }
    }
}
