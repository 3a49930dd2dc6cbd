// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DimensionType, written from the add-ins' calls.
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
    public class DimensionType : ElementType
    {
        internal DimensionType()
        {
            AddParameter("Color", BuiltInParameter.LINE_COLOR, StorageType.Integer, 0);
            AddParameter("Text Size", BuiltInParameter.TEXT_SIZE, StorageType.Double, 2.5 / 304.8);
        }
        public DimensionStyleType StyleType { get; internal set; } = DimensionStyleType.Linear;
    }
}
