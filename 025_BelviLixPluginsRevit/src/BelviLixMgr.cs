using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace BelviLix.Plugins.Revit
{
    /// <summary>Element helpers of the plug-ins, under the name the product services call them by.</summary>
    public static class BelviLixMgr
    {
        /// <summary>The instance's end connectors (see RevitElementExtensions.GetEndConnectors).</summary>
        /// <summary>BelviLix counts as loaded when its API gives an access object.</summary>
        public static bool IsBelviLixLoadedV2() => McRevClient.McRevApiClient.ApiAccess != null;

        public static List<Connector> GetEndConnectors(FamilyInstance instance) => instance.GetEndConnectors();
    }
}
