/*
 * Two comparers order schematic panels, or lists of them, for sorting. ByFeederPanelName turns on
 * feeder-name ordering and ByLevel turns on elevation ordering. Any other key, such as
 * ByPanelName, sets neither flag. The list comparer judges each list only by its first panel.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    public class SchematicPanelComparer : IComparer<SchematicPanel>
    {
        private bool sortByLevelElevation;
        private bool sortByFeederName;

        public SchematicPanelComparer(SortingKey sortingKey)
        {
            switch (sortingKey)
            {
                case SortingKey.ByFeederPanelName: sortByFeederName = true; break;
                case SortingKey.ByLevel: sortByLevelElevation = true; break;
            }
        }

        /// <summary>
        /// Checks run in this order: an empty name on either panel makes them equal, then feeder
        /// names when both feeders exist, then level elevation when the levels differ, then feeder
        /// names again, then the panels' own names, all case-insensitive ordinal.
        /// </summary>
        public int Compare(SchematicPanel a, SchematicPanel b)
        {
            if (string.IsNullOrEmpty(a.ElcPanel.Name) || string.IsNullOrEmpty(b.ElcPanel.Name))
                return 0;

            if (sortByFeederName && a.FeederPanel != null && b.FeederPanel != null)
                return string.Compare(a.FeederPanel.ElcPanel.Name, b.FeederPanel.ElcPanel.Name, StringComparison.OrdinalIgnoreCase);

            else if (sortByLevelElevation && a.InstanceLevel.Id != b.InstanceLevel.Id)
            {
                var firstLevelElevation = a.ElcPanel.Instance.Document.GetElement(a.InstanceLevel.Id) as Autodesk.Revit.DB.Level;
                var secondLevelElevation = b.ElcPanel.Instance.Document.GetElement(b.InstanceLevel.Id) as Autodesk.Revit.DB.Level;

                // A lower level returns 1, so higher levels sort first. Example: a at elevation 0
                // and b at 3 puts b before a. Two different levels with equal elevation return -1
                // in both directions.
                if (firstLevelElevation.ProjectElevation < secondLevelElevation.ProjectElevation)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else if (sortByFeederName)
            {
                // Reached only when a feeder is missing, and then a is placed after b.
                if (a.FeederPanel == null || b.FeederPanel == null)
                    return 1;

                return string.Compare(a.FeederPanel.ElcPanel.Name, b.FeederPanel.ElcPanel.Name, StringComparison.OrdinalIgnoreCase);
            }
            return string.Compare(a.ElcPanel.Name, b.ElcPanel.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
    public class SchematicPanelListComparer : IComparer<List<SchematicPanel>>
    {
        private bool sortByLevelElevation;
        private bool sortByFeederName;

        public SchematicPanelListComparer(SortingKey sortingKey)
        {
            switch (sortingKey)
            {
                case SortingKey.ByFeederPanelName: sortByFeederName = true; break;
                case SortingKey.ByLevel: sortByLevelElevation = true; break;
            }
        }
        /// <summary>
        /// An empty list on either side returns 1. The level and feeder rules read only the first
        /// panel of each list.
        /// </summary>
        public int Compare(List<SchematicPanel> a, List<SchematicPanel> b)
        {
            if (a.Count == 0 || b.Count == 0)
                return 1;

            if (sortByLevelElevation && a[0].InstanceLevel.Id != b[0].InstanceLevel.Id)
            {
                var firstLevelElevation = a[0].ElcPanel.Instance.Document.GetElement(a[0].InstanceLevel.Id) as Autodesk.Revit.DB.Level;
                var secondLevelElevation = b[0].ElcPanel.Instance.Document.GetElement(b[0].InstanceLevel.Id) as Autodesk.Revit.DB.Level;

                if (firstLevelElevation.ProjectElevation < secondLevelElevation.ProjectElevation)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else if (sortByFeederName)
            {
                if (a[0].FeederPanel == null || b[0].FeederPanel == null)
                    return 1;

                return string.Compare(a[0].FeederPanel.ElcPanel.Name, b[0].FeederPanel.ElcPanel.Name, StringComparison.OrdinalIgnoreCase);
            }
            // When neither rule applies, 1 is returned for every pair, so no order is decided
            // between the lists.
            return 1;
        }
    }
}
