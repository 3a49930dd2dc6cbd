using System.Collections.Generic;

namespace CalleRia
{
    /// <summary>
    /// Widens a pick to the whole group the picked objects belong to.
    /// </summary>
    public interface IGroupObjects
    {
        IList<long> GetGroupObjects(IList<long> objectIds);
    }
}
