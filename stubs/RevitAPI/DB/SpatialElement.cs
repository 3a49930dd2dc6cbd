// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SpatialElement, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class SpatialElement : Element
    {
        internal SpatialElement() { }
        public double Area => get_Parameter(BuiltInParameter.ROOM_AREA)?.AsDouble() ?? 0;
        public string Number { get => get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString() ?? ""; set => EnsureParameter(BuiltInParameter.ROOM_NUMBER, StorageType.String).Set(value); }
        public Level Level => Document?.GetElement(levelId) as Level;
    }
}
