using System.IO;

namespace Welvidor.BelviLix.API.V3
{
    /// <summary>
    /// Access to project information
    /// </summary>
    public interface IProjectApi
    {
        /// <summary>
        /// Gets (c) Dataset where all installed products are recorded
        /// </summary>
        /// <param name="dataset">  Reference to memory stream where dataset stream will be returned </param>
        ApiStatusCode GetDataset(ref MemoryStream dataset);
    }
}
