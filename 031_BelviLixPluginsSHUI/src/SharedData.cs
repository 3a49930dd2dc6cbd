using System.Collections.Generic;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>The family conditions the install dialog filters by now, shared with the manufacturer status update (lock it to read).</summary>
    public static class SharedData
    {
        public static Dictionary<string, ConditionMatch> conditions = new Dictionary<string, ConditionMatch>();
    }
}
