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

      // Id 42 gives the key QBASE_000042; D6 pads to six digits, longer ids are kept whole.
      string key = "QBASE_" + id.ToString("D6");

      string str = PmResources.PmResources.getResText(key);

      // A missing or empty resource text falls back to the default.
      return !String.IsNullOrEmpty(str) ? str : defaultStr; 
    }
  }
}
