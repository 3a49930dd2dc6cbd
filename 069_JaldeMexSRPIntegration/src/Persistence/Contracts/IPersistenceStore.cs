/*
 * Storage contract keyed by file name that reads and writes string data, checks existence and
 * deletes.
 */
namespace JaldeMex.SRP.Integration.Persistence.Contracts
{
    public interface IPersistenceStore
    {
        string Read(string fileName);
        void Write(string fileName, string data);

        bool Exists(string fileName);

        void Delete(string fileName);
    }
}
