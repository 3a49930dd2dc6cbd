namespace JaldeMex.EAP.Common
{
    /// <summary>
    /// A class that a GenericFactory hands out gives the key it is handed out by.
    /// </summary>
    public interface IGfKeyProvider<TKey>
    {
        TKey Key { get; }
    }
}
