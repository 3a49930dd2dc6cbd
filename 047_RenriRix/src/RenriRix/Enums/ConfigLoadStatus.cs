/*
 * Tracks configuration loading; Complete is an alias sharing Online's value.
 */
namespace RenriRix.Enums
{
    public enum ConfigLoadStatus
    {
        NotLoaded =0,
        Offline=1,
        Online=2,
        Complete = Online
    }
}
