using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Two or three items shown one above another in a ribbon panel.
    /// </summary>
    public class CRevRibbonStackedItemModel
    {
        public CRevRibbonStackedItemModel(params CRevRibbonItemModel[] items)
        {
            this.items = items;
        }

        public IList<CRevRibbonItemModel> items { get; }
    }
}
