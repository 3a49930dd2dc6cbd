/*
 * Holds the solids of a part's maintenance and clearance zones, with one Item per zone Id carrying
 * a visibility flag. Add registers a zone's solids, and GetSolids flattens them into one list,
 * optionally from visible zones only. GetVisibilityParameterName gives the parameter name that
 * matches each zone.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Welvidor.BelviLix.Common.Data;

namespace Welvidor.BelviLix.Common.Product
{
    public class MaintenanceZone
    {
        /// <summary>
        /// At most one Item per Id: adding the same Id twice makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<Id, Item> Items { get; set; } = new Dictionary<Id, Item>();

        public static string GetVisibilityParameterName(Id id)
        {
            switch (id)
            {
                // First is an alias of MaintenanceZoneTop, so this case covers the top zone; an Id
                // outside the listed ones falls through to an empty name.
                case Id.First:
                    return "Maintenance Zone Top Visibility";
                case Id.MaintenanceZoneFront:
                    return "Maintenance Zone Front Visibility";
                case Id.MaintenanceZoneLeft:
                    return "Maintenance Zone Left Visibility";
                case Id.MaintenanceZoneRight:
                    return "Maintenance Zone Right Visibility";
                case Id.MaintenanceZoneBack:
                    return "Maintenance Zone Back Visibility";
                case Id.MaintenanceZoneBottom:
                    return "Maintenance Zone Bottom Visibility";
                case Id.ClearanceZone:
                    return "Clearance Zone Visibility";
            }
            return string.Empty;
        }

        /// <summary>
        /// Values run from 0 for the top zone to 6 for the clearance zone; First and Last name
        /// those two ends of the range.
        /// </summary>
        public enum Id
        {
            First = MaintenanceZoneTop,
            MaintenanceZoneTop = 0,
            MaintenanceZoneFront,
            MaintenanceZoneLeft,
            MaintenanceZoneRight,
            MaintenanceZoneBack,
            MaintenanceZoneBottom,
            ClearanceZone,
            Last = ClearanceZone
        };

        public void Add(Id id, bool isVisible, List<Solid> solids)
        {
            Items.Add(id, new Item(isVisible, solids));
        }

        public List<Solid> GetSolids(bool visibleOnly)
        {
            List<Solid>? solids = new List<Solid>();
            foreach (var i in Items)
            {
                // With visibleOnly false every zone contributes; the result follows the
                // dictionary's enumeration order and holds the zones' own Solid objects.
                if (visibleOnly == false || i.Value.IsVisible)
                {
                    solids.AddRange(i.Value.Solids);
                }
            }
            return solids;
        }

        public class Item
        {
            public Item(bool isVisible, List<Solid> solids)
            {
                IsVisible = isVisible;
                // Keeps the list passed in rather than a copy, so later changes to that list show
                // up in GetSolids.
                Solids = solids;
            }

            public bool IsVisible { get; set; }
            public List<Solid> Solids { get; set; }
        }
    }

}
