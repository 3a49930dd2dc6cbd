// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DirectContext3D.IndexBuffer, written from the add-ins' calls.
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
    public class IndexBuffer : IDisposable
    {
        internal int[] data;
        public IndexBuffer(int sizeInShortInts) { data = new int[sizeInShortInts]; }
        /// <summary>
        /// Map and Unmap do nothing in this stub and the buffer is writable without them, unlike
        /// Revit, which needs Map before writing.
        /// </summary>
        public void Map(int mapSizeInShortInts) { }
        public void Unmap() { }
        public bool IsValid() => data != null;
        public IndexStreamTriangle GetIndexStreamTriangle() => new IndexStreamTriangle(this);
        public IndexStreamLine GetIndexStreamLine() => new IndexStreamLine(this);
        public IndexStreamPoint GetIndexStreamPoint() => new IndexStreamPoint(this);
        public void Dispose() { data = null; }
    }
}
