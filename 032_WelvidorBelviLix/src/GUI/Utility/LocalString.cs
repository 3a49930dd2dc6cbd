using System;
using PmResources;

namespace Welvidor.BelviLix.GUI.Utility
{
  public static class LocalString
  {
    /// <summary>
    /// Null default becomes empty; ids of zero or below skip the lookup.
    /// </summary>
    public static string Get(int id, string defaultStr) 
    {
      if (defaultStr == null)
        defaultStr = string.Empty;

      if (id <= 0)
        return defaultStr;

      // PmResources builds the key from the plain number: id 42 gives QBASE_42.
      string str = PmResources.PmResources.getResText(id);

      // A missing or empty resource text falls back to the default.
      return !String.IsNullOrEmpty(str) ? str : defaultStr; 
    }
  }
}
