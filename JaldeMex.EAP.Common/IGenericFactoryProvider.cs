namespace JaldeMex.EAP.Common
{
    /// <summary>
    /// A class made by a GenericFactory is told the factory that made it.
    /// </summary>
    public interface IGenericFactoryProvider<TKey, TValue>
    {
        IGenericFactory<TKey, TValue> Enclosure { get; set; }
    }
}
