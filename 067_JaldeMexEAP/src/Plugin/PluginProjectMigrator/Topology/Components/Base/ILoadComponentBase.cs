namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base
{
    /// <summary>
    /// A component that draws power.
    /// </summary>
    public interface ILoadComponentBase : IComponentBase
    {
    }
}
