// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.DuctSizeSettings, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctSizeSettings : APIObject, IEnumerable<KeyValuePair<DuctShape, DuctSizes>>
    {
        internal readonly Dictionary<DuctShape, DuctSizes> sizes = new Dictionary<DuctShape, DuctSizes>();
        internal static readonly Dictionary<Document, DuctSizeSettings> byDocument = new Dictionary<Document, DuctSizeSettings>();
        public static DuctSizeSettings GetDuctSizeSettings(Document document) => byDocument.TryGetValue(document, out var s) ? s : byDocument[document] = new DuctSizeSettings();
        public DuctSizes this[DuctShape shape] => sizes.TryGetValue(shape, out var s) ? s : sizes[shape] = new DuctSizes();
        public void AddSize(DuctShape shape, MEPSize sizeInfo) => this[shape].list.Add(sizeInfo);
        public IEnumerator<KeyValuePair<DuctShape, DuctSizes>> GetEnumerator() => sizes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => sizes.GetEnumerator();
    }
}
