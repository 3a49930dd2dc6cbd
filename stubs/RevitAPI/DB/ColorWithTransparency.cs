// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ColorWithTransparency, written from the add-ins' calls.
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
    public class ColorWithTransparency : APIObject
    {
        public ColorWithTransparency() { }
        public ColorWithTransparency(uint red, uint green, uint blue, uint transparency) { this.red = red; this.green = green; this.blue = blue; this.transparency = transparency; }
        private uint red, green, blue, transparency;
        public uint GetRed() => red;
        public uint GetGreen() => green;
        public uint GetBlue() => blue;
        public uint GetTransparency() => transparency;
        public void SetRed(uint value) => red = value;
        public void SetGreen(uint value) => green = value;
        public void SetBlue(uint value) => blue = value;
        public void SetTransparency(uint value) => transparency = value;
    }
}
