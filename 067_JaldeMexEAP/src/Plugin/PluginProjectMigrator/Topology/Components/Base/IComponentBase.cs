namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components.Base
{
    /// <summary>
    /// Any component of an old project.
    /// </summary>
    public interface IComponentBase
    {
    }
}
