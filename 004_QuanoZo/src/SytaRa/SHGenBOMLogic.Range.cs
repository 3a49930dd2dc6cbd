using System;
using System.Collections.Generic;
using BrabeRex;

namespace SytaRa
{
    /// <summary>
    /// The supports of a BOM's range, gathered by the host (AlveVia.ISHInteraction) and sorted by
    /// manufacturer (Converting.SortCuShtByManufacture); each returns false when the host gives none.
    /// </summary>
    public partial class SHGenBOMLogic
    {
        private static AlveVia.ISHInteraction Host => AlveVia.SHInteractionManager.GetInstance().SHInteraction;

        public static List<string> GetLevelNames() => Host.GetLevelNames();

        public static Dictionary<string, string> GetProjectNames() => Host.GetProjectNames();

        public static bool SelectSHObjectsByFactory(out Dictionary<string, List<List<SHInstance>>> factoryToSHs)
        {
            var groups = new List<List<SHInstance>>();
            return ByFactory(Host.PickSHObjectsInTransaction(ref groups, false), groups, out factoryToSHs);
        }

        public static bool SelectSHInCurrentViewByFactory(out Dictionary<string, List<List<SHInstance>>> factoryToSHs)
        {
            var groups = new List<List<SHInstance>>();
            return ByFactory(Host.GetSHInCurrentView(ref groups), groups, out factoryToSHs);
        }

        public static bool GetPreSelectedSHByFactory(out Dictionary<string, List<List<SHInstance>>> factoryToSHs)
        {
            var groups = new List<List<SHInstance>>();
            return ByFactory(Host.GetPreSelectedSHs(ref groups), groups, out factoryToSHs);
        }

        public static bool GetSHInProjectsByFactory(List<string> projects, out Dictionary<string, List<List<SHInstance>>> factoryToSHs)
        {
            var groups = new List<List<SHInstance>>();
            return ByFactory(Host.GetSHInProjects(projects, ref groups), groups, out factoryToSHs);
        }

        public static bool GetSHInLevelsByFactory(List<string> levels, out Dictionary<string, List<List<SHInstance>>> factoryToSHs)
        {
            var groups = new List<List<SHInstance>>();
            return ByFactory(Host.GetSHInLevels(levels, ref groups), groups, out factoryToSHs);
        }

        /// <summary>The name of the export folder: BOM and the time of the export.</summary>
        public static string GetBOMExportFolderName() => "BOM_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");

        private static bool ByFactory(bool found, List<List<SHInstance>> groups, out Dictionary<string, List<List<SHInstance>>> factoryToSHs)
        {
            factoryToSHs = found && groups != null && groups.Count > 0 ? Converting.SortCuShtByManufacture(groups) : null;
            return factoryToSHs != null;
        }
    }
}
