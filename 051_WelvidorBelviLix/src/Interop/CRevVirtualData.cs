// BelviLix element and calculation layer (Welvidor.BelviLix): the categories of a document whose product data is asked for.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevVirtualData
    {
        /// <summary>The categories asked for so far.</summary>
        public HashSet<BuiltInCategory> categories { get; } = new HashSet<BuiltInCategory>();

        public void addCategory(BuiltInCategory category) => categories.Add(category);
    }
}
