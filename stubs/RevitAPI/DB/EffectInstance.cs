// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.EffectInstance, written from the add-ins' calls.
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
    public class EffectInstance : APIObject
    {
        public EffectInstance(Autodesk.Revit.DB.DirectContext3D.VertexFormatBits vertexFormatBits) { }
        public void SetColor(ColorWithTransparency color) => Color = color;
        internal ColorWithTransparency Color;
        /// <summary>
        /// Does nothing in this stub, unlike Revit, which sets the effect's transparency.
        /// </summary>
        public void SetTransparency(double value) { }
        public bool IsValid() => true;
    }
}
