// BelviLix element and calculation layer (Welvidor.BelviLix): the kinds of configuration file a project has.
namespace Welvidor.BelviLix
{
    public enum ConfFolderId
    {
        Config = 0,
        BATCH_INFO = 1,
        ParMaps = 2,
        BelviLix_Electrical = 3,
    }
}
