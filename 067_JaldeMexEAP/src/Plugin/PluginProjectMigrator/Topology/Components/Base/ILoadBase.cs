namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base
{
    /// <summary>
    /// Kind marker of a migrated component.
    /// </summary>
    public interface ILoadBase : ILoadComponentBase
    {
    }
}
