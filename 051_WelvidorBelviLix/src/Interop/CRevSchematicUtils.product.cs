// BelviLix element and calculation layer (Welvidor.BelviLix): the part classes whose products schematic symbols are mapped for.
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public static partial class CRevSchematicUtils
    {
        /// <summary>The part classes of the model products a schematic symbol may stand for: every part class of the product data; a new list on each call.</summary>
        public static List<int> supportedPartClasses => CRevCategory.allowedQpdPartClasses(qpdPartClassCheckCall.all);
    }
}
