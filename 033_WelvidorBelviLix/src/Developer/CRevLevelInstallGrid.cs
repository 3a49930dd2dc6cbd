using System.Collections.Generic;

namespace Welvidor.BelviLix.Developer
{
  partial class CRevLevelInstallGrid
  {
    /// <summary>Disposes the grid's items and lets go of them.</summary>
    private void cleanUp()
    {
      if (m_gridItems != null)
      {
        foreach (List<CRevLevelInstallGridItem> row in m_gridItems)
        {
          row.ForEach(item => item.Dispose());
        }
        m_gridItems= null;
      }
    }
  }
}
