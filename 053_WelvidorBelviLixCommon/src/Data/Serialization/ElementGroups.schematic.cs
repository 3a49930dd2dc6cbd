using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  public partial class ElementGroups
  {
    /// <summary>
    /// The groups of the name (names need not be unique).
    /// </summary>
    public List<ElementGroup> FindGroups(string name)
    {
      return GroupList.FindAll(g => g.Name == name);
    }
  }
}
