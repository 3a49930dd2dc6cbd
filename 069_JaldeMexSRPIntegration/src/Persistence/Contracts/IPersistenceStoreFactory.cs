/*
 * Factory contract whose single Create call yields an IPersistenceStore instance.
 */
namespace JaldeMex.SRP.Integration.Persistence.Contracts
{
    public interface IPersistenceStoreFactory
    {
        IPersistenceStore Create();
    }
}
