using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The model categories and dataset content that the command's virtual database loads. The
    /// model always has them to load, so the demand is always met.
    /// </summary>
    public class CRevVirtualDataCateroryDemand : IRevEnvironmentDemand
    {
        public List<BuiltInCategory> categories { get; } = new List<BuiltInCategory>();

        public VirtualDataCategory dataCategories { get; set; }

        public List<VirtualDataContentId> contentIds { get; } = new List<VirtualDataContentId>();

        public bool isMet(Document document, out string message)
        {
            message = null;
            return true;
        }
    }
}
