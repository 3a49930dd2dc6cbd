namespace JaldeMex.EAP.Common
{
    /// <summary>
    /// Makes a new TValue for a key.
    /// </summary>
    public interface IGenericFactory<TKey, TValue>
    {
        TValue Create(TKey key);
    }
}
