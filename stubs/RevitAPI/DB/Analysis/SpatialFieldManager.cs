// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Analysis.SpatialFieldManager, written from the add-ins' calls.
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

namespace Autodesk.Revit.DB.Analysis
{
    public class SpatialFieldManager : Element
    {
        internal readonly Dictionary<int, AnalysisResultSchema> results = new Dictionary<int, AnalysisResultSchema>();
        internal readonly Dictionary<int, FieldValues> primitives = new Dictionary<int, FieldValues>();
        internal int next;
        internal SpatialFieldManager() { }
        public int NumberOfMeasurements { get; internal set; } = 1;
        public static SpatialFieldManager GetSpatialFieldManager(View view) => view.Document.elements.Values.OfType<SpatialFieldManager>().FirstOrDefault(s => s.OwnerViewId == view.Id);
        public static SpatialFieldManager CreateSpatialFieldManager(View view, int numberOfMeasurements)
            => view.Document.AddElement(new SpatialFieldManager { OwnerViewId = view.Id, NumberOfMeasurements = numberOfMeasurements });
        public int RegisterResult(AnalysisResultSchema resultSchema) { results[next] = resultSchema; return next++; }
        public AnalysisResultSchema GetResultSchema(int resultIndex) => results[resultIndex];
        public IList<int> GetRegisteredResults() => results.Keys.ToList();
        public void SetResultSchema(int index, AnalysisResultSchema resultSchema) => results[index] = resultSchema;
        public int AddSpatialFieldPrimitive() { primitives[next] = null; return next++; }
        /// <summary>
        /// The reference, face, curve and transform overloads ignore their geometry; Revit ties the
        /// primitive to it.
        /// </summary>
        public int AddSpatialFieldPrimitive(Reference reference) => AddSpatialFieldPrimitive();
        public int AddSpatialFieldPrimitive(Face face, Transform trf) => AddSpatialFieldPrimitive();
        public int AddSpatialFieldPrimitive(Curve curve, Transform trf) => AddSpatialFieldPrimitive();
        /// <summary>
        /// The domain points and resultIndex are ignored, so only the last values per primitive are
        /// kept, not one set per result.
        /// </summary>
        public void UpdateSpatialFieldPrimitive(int idx, FieldDomainPoints fieldDomainPoints, FieldValues fieldValues, int resultIndex) => primitives[idx] = fieldValues;
        public void RemoveSpatialFieldPrimitive(int idx) => primitives.Remove(idx);
        public void Clear() => primitives.Clear();
    }
}
