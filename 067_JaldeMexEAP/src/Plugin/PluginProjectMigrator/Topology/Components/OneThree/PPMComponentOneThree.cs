/*
 * Serves as the abstract base for OneThree components. Each subclass supplies a
 * NetBlockNameEnumerator Key, and Enclosure holds a generic factory keyed by that enumerator which
 * produces OneThree components.
 */
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.OneThree
{
    public abstract class PPMComponentOneThree : PPMComponentBase, IGfKeyProvider<NetBlockNameEnumerator>, IGenericFactoryProvider<NetBlockNameEnumerator, PPMComponentOneThree>
    {
        public IGenericFactory<NetBlockNameEnumerator, PPMComponentOneThree> Enclosure { get; set; }

        /// <summary>
        /// Re-declared as abstract, so every concrete OneThree class must name its block.
        /// </summary>
        public abstract override NetBlockNameEnumerator Key
        {
            get;
        }
    }
}
