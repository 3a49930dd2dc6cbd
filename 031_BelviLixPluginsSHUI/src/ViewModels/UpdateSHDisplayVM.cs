using System.Collections.Generic;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>The detail update's summary: one line per standard updated, and the succeeded/failed/skipped counts.</summary>
    internal class UpdateSHDisplayVM : CBaseViewModel
    {
        public UpdateSHDisplayVM(List<string> descriptions, string message)
        {
            Descriptions = descriptions ?? new List<string>();
            Message = message;
        }

        public List<string> Descriptions { get; }

        public string Message { get; }
    }
}
