// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DirectContext3D.IndexLine, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB.DirectContext3D
{
    public class IndexLine
    {
        public IndexLine(int index0, int index1) { Index0 = index0; Index1 = index1; }
        public int Index0 { get; }
        public int Index1 { get; }
        public static int GetSizeInShortInts() => 2;
    }
}
