/*
 * Says where proxy settings come from: none, user or system.
 */
namespace RenriRix.Enums
{
    public enum ProxySource
    {
        Unknow = 0,
        None = 1,
        User = 2,
        System = 3
    }
}
