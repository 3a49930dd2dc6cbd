// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.UpdaterRegistry, written from the add-ins' calls.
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

namespace Autodesk.Revit.DB
{
    public static class UpdaterRegistry
    {
        private class Entry
        {
            internal IUpdater updater; internal Document document; internal bool enabled = true; internal bool optional;
            internal readonly List<(Document doc, ElementFilter filter, ChangeType change)> triggers = new List<(Document, ElementFilter, ChangeType)>();
        }
        private static readonly List<Entry> entries = new List<Entry>();
        private static Entry Find(UpdaterId id) => entries.FirstOrDefault(e => e.updater.GetUpdaterId().Equals(id));
        public static void RegisterUpdater(IUpdater updater) => RegisterUpdater(updater, null, false);
        public static void RegisterUpdater(IUpdater updater, bool isOptional) => RegisterUpdater(updater, null, isOptional);
        public static void RegisterUpdater(IUpdater updater, Document document) => RegisterUpdater(updater, document, false);
        public static void RegisterUpdater(IUpdater updater, Document document, bool isOptional)
        {
            if (Find(updater.GetUpdaterId()) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is already registered.", "updater");
            entries.Add(new Entry { updater = updater, document = document, optional = isOptional });
        }
        public static void UnregisterUpdater(UpdaterId id) => entries.Remove(Find(id));
        /// <summary>
        /// The document argument is ignored here, so the updater is removed for every document,
        /// unlike Revit, which unregisters it only for the given document.
        /// </summary>
        public static void UnregisterUpdater(UpdaterId id, Document document) => entries.Remove(Find(id));
        public static bool IsUpdaterRegistered(UpdaterId id) => Find(id) != null;
        /// <summary>
        /// The document argument is ignored, so this is true whenever the updater is registered at
        /// all.
        /// </summary>
        public static bool IsUpdaterRegistered(UpdaterId id, Document document) => Find(id) != null;
        public static bool IsUpdaterEnabled(UpdaterId id) => Find(id)?.enabled ?? false;
        public static void EnableUpdater(UpdaterId id) { var e = Find(id); if (e != null) e.enabled = true; }
        public static void DisableUpdater(UpdaterId id) { var e = Find(id); if (e != null) e.enabled = false; }
        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change) => Find(id)?.triggers.Add((null, filter, change));
        public static void AddTrigger(UpdaterId id, Document document, ElementFilter filter, ChangeType change) => Find(id)?.triggers.Add((document, filter, change));
        public static void AddTrigger(UpdaterId id, Document document, ICollection<ElementId> elements, ChangeType change) => Find(id)?.triggers.Add((document, new ElementIdSetFilter(elements), change));
        public static void RemoveAllTriggers(UpdaterId id) => Find(id)?.triggers.Clear();
        public static void RemoveDocumentTriggers(UpdaterId id, Document document) => Find(id)?.triggers.RemoveAll(t => t.doc == document);
        /// <summary>Runs each enabled updater whose triggers match what the closing transaction added, changed or deleted.</summary>
        internal static void Run(Document document, TransactionScope scope)
        {
            foreach (var entry in entries.ToList())
            {
                if (!entry.enabled || (entry.document != null && entry.document != document)) continue;
                var added = new List<ElementId>(); var modified = new List<ElementId>(); var deleted = new List<ElementId>();
                foreach (var t in entry.triggers.Where(t => t.doc == null || t.doc == document))
                {
                    var kinds = t.change.kind;
                    // Geometry and parameter change types both count as any change here, whereas
                    // Revit fires them only for geometry changes or for that one parameter.
                    bool any = kinds.Contains("any") || kinds.Contains("geometry") || kinds.Contains("parameter");
                    added.AddRange(scope.Ids('a').Where(id => (kinds.Contains("add") || any) && Pass(t.filter, document, id)));
                    modified.AddRange(scope.Ids('m').Where(id => any && Pass(t.filter, document, id)));
                    if (kinds.Contains("delete")) deleted.AddRange(scope.Ids('d'));
                }
                if (added.Count + modified.Count + deleted.Count == 0) continue;
                entry.updater.Execute(new UpdaterData(document, added.Distinct().ToList(), modified.Distinct().Except(added).ToList(), deleted.Distinct().ToList()));
            }
        }
        private static bool Pass(ElementFilter filter, Document document, ElementId id) { var e = document.GetElement(id); return e != null && filter.PassesElement(e); }
    }
}
