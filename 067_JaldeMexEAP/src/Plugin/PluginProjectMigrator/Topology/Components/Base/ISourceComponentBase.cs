namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base
{
    /// <summary>
    /// A component that feeds the network.
    /// </summary>
    public interface ISourceComponentBase : IComponentBase
    {
    }
}
