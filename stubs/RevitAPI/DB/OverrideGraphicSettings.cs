// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.OverrideGraphicSettings, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class OverrideGraphicSettings : APIObject
    {
        public OverrideGraphicSettings() { }
        /// <summary>
        /// Copies only seven settings: the background pattern colour and id and the projection line
        /// pattern keep their defaults, whereas Revit's copy constructor copies every override.
        /// </summary>
        public OverrideGraphicSettings(OverrideGraphicSettings other) { projectionLineColor = other.projectionLineColor; surfaceForegroundPatternColor = other.surfaceForegroundPatternColor; surfaceForegroundPatternId = other.surfaceForegroundPatternId; transparency = other.transparency; halftone = other.halftone; cutLineColor = other.cutLineColor; projectionLineWeight = other.projectionLineWeight; }
        private Color projectionLineColor = Color.InvalidColorValue, surfaceForegroundPatternColor = Color.InvalidColorValue, cutLineColor = Color.InvalidColorValue, surfaceBackgroundPatternColor = Color.InvalidColorValue;
        private ElementId surfaceForegroundPatternId = ElementId.InvalidElementId, surfaceBackgroundPatternId = ElementId.InvalidElementId, projectionLinePatternId = ElementId.InvalidElementId;
        private int transparency, projectionLineWeight = -1;
        private bool halftone;
        public Color ProjectionLineColor => projectionLineColor;
        public Color SurfaceForegroundPatternColor => surfaceForegroundPatternColor;
        public int Transparency => transparency;
        public bool Halftone => halftone;
        public OverrideGraphicSettings SetProjectionLineColor(Color color) { projectionLineColor = color; return this; }
        public OverrideGraphicSettings SetCutLineColor(Color color) { cutLineColor = color; return this; }
        public OverrideGraphicSettings SetProjectionLineWeight(int weight) { projectionLineWeight = weight; return this; }
        public OverrideGraphicSettings SetProjectionLinePatternId(ElementId id) { projectionLinePatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternColor(Color color) { surfaceForegroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceForegroundPatternId(ElementId id) { surfaceForegroundPatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceBackgroundPatternColor(Color color) { surfaceBackgroundPatternColor = color; return this; }
        public OverrideGraphicSettings SetSurfaceBackgroundPatternId(ElementId id) { surfaceBackgroundPatternId = id; return this; }
        public OverrideGraphicSettings SetSurfaceTransparency(int transparency) { this.transparency = transparency; return this; }
        public OverrideGraphicSettings SetHalftone(bool halftone) { this.halftone = halftone; return this; }
        /// <summary>
        /// Ignores detailLevel and returns this unchanged, whereas Revit records the detail level
        /// in the overrides.
        /// </summary>
        public OverrideGraphicSettings SetDetailLevel(ViewDetailLevel detailLevel) => this;
    }
}
