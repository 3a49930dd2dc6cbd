// BelviLix element and calculation layer (Welvidor.BelviLix): the column names of a table that shows a parameter's current and new value side by side.
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
    public static class CRevDataAdapter
    {
        /// <summary>Ends the name of the column that holds a parameter's new value.</summary>
        public const string newValueColumnSuffix = " (new)";

        /// <summary>The name with the lowest number appended that none of the used names has.</summary>
        public static string addParameterNameSuffix(string name, IEnumerable<string> usedNames)
        {
            var used = new HashSet<string>(usedNames ?? Enumerable.Empty<string>());
            int n = 2;
            while (used.Contains(name + " " + n))
                n++;
            return name + " " + n;
        }
    }
}
