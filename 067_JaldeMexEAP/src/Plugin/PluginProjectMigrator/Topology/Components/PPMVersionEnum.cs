/*
 * Lists plugin project versions, with Unknown as zero; values rise by one from OneThree to
 * Current.
 */
namespace JaldeMex.EAP.Plugin.PluginProjectMigrator.Topology.Components
{
    public enum PPMVersionEnum
    {
        Unknown = 0,
        OneThree = 13,
        OneFour = 14,
        OneFive = 15,
        OneSix = 16,
        Current = 17
    }
}
