/*
 * Exposes a dataset as an in-memory stream.
 */
using System.IO;

namespace RenriRix.Interfaces
{
    public interface IDalneNexBelviLixDatasetInfo
    {
        MemoryStream DatasetStream { get; }
    }
}
