// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.BrowserOrganization, written from the add-ins' calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>How the project browser groups views; the stand-in has no browser folders.</summary>
    public class BrowserOrganization : Element
    {
        internal BrowserOrganization() { }
        public static BrowserOrganization GetCurrentBrowserOrganizationForViews(Document document) => new BrowserOrganization { Document = document };
        public IList<FolderItemInfo> GetFolderItems(ElementId elementId) => new List<FolderItemInfo>();
    }
}
