// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DirectContext3D.DrawContext, written from the add-ins' calls.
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
    public static class DrawContext
    {
        internal static int flushed;
        /// <summary>
        /// This stub only adds primitiveCount to a counter and draws nothing, while Revit submits
        /// the buffers for drawing.
        /// </summary>
        public static void FlushBuffer(VertexBuffer vertexBuffer, int vertexCount, IndexBuffer indexBuffer, int indexCount, VertexFormat vertexFormat, EffectInstance effectInstance, PrimitiveType primitiveType, int start, int primitiveCount) => flushed += primitiveCount;
        public static bool IsTransparentPass() => false;
        public static bool IsInterrupted() => false;
        public static Outline GetClipRectangle() => new Outline(new XYZ(-1e6, -1e6, -1e6), new XYZ(1e6, 1e6, 1e6));
    }
}
