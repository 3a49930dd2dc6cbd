using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Models.CustomerData;
using BelviLix.Plugins.Revit.Filters;
using BelviLix.Plugins.Revit.Selections;
using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Revit.Spaces
{
    /// <summary>Picks the MEP spaces for the room commands.</summary>
    public static class SpaceRevitSelections
    {
        /// <summary>
        /// Picks one or several spaces of the allowed shapes. When only rectangles are allowed,
        /// the pick offers every space and, if asked to, tells the user which picks are not
        /// rectangular before they are dropped.
        /// </summary>
        public static List<Element> MepSpacesSelection(UIDocument uiDoc, string prompt, bool singleOnly, SupportedRoomShapes allowedRoomShapes,
            bool showErrorMessageForDisallowedShapes)
        {
            var caption = CustomerSpecificData.ApplicationNameAndVersion;
            var pickShapes = showErrorMessageForDisallowedShapes ? SupportedRoomShapes.RoomSpace : allowedRoomShapes;
            var selection = new SpaceSelection(uiDoc);
            var elements = singleOnly
                ? new List<Element> { selection.SelectSingle(caption, prompt, pickShapes) }
                : selection.SelectMultiple(caption, prompt, pickShapes);
            if (elements == null || pickShapes == allowedRoomShapes)
                return elements;
            var allowed = elements.FindAll(element => element is SpatialElement spatial && SpaceFilter.IsRectangular(spatial));
            if (allowed.Count < elements.Count)
                MessageBox.Show("Room shape is not rectangular. Only rectangular shapes are supported currently.", caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            return allowed;
        }
    }
}
