using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The electrical network import report: one row for each panel read, with its import status
    /// as the row's role, and the changes made to the elements.
    /// </summary>
    public class ElectricalImportVM : WindowVM
    {
        public ElectricalImportVM(Dictionary<string, SimpleItemVM> panelList, CRevDataUpdateInfo panelsInfo)
        {
            Panels = panelList.Values.OrderBy(p => p.Id).ToList();
            UpdateInfo = panelsInfo;
        }

        public List<SimpleItemVM> Panels { get; }

        public CRevDataUpdateInfo UpdateInfo { get; }
    }
}
