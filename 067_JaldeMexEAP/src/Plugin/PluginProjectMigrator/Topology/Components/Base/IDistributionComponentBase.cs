namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base
{
    /// <summary>
    /// A component that distributes power.
    /// </summary>
    public interface IDistributionComponentBase : IComponentBase
    {
    }
}
