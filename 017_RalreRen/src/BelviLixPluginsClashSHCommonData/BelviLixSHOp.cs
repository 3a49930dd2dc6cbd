using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace BelviLixPluginsClashSHCommonData
{
    /// <summary>
    /// Relations of a support-hanger instance, which the clash test does not count as clashes.
    /// </summary>
    public static class BelviLixSHOp
    {
        /// <summary>
        /// Adds the unique ids of the instances a support is made of, and of the support it is part of.
        /// </summary>
        public static void GetRelatedIds(FamilyInstance fi, List<string> relatedIds, List<KeyValuePair<string, string>> treeNodePosition)
        {
            foreach (ElementId id in fi.GetSubComponentIds())
            {
                Element sub = fi.Document.GetElement(id);
                if (sub != null) relatedIds.Add(sub.UniqueId);
            }
            if (fi.SuperComponent != null) relatedIds.Add(fi.SuperComponent.UniqueId);
        }
    }
}
