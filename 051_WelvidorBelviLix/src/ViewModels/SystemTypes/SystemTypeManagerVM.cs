/*
 * Loads the document's piping and ventilation system types into two SystemTypeListVM lists for the
 * manager window. Every SystemTypeItemVM is built over one shared set of weight, pattern, material
 * and calculation mode lists, so the items' reference comparisons of selections hold. Dispose
 * empties both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The system type manager: the piping and the ventilation system types of the document, with
    /// the line weights, patterns and materials they may take; the domain chosen tells which list
    /// the window opens on.
    /// </summary>
    public class SystemTypeManagerVM : WindowVM, IDisposable
    {
        public SystemTypeManagerVM(Document document, Domain domain)
        {
            Domain = domain;
            // Line weights are the numbers 1 to 16, each item's id being the number itself, which
            // is what SystemTypeItemVM matches against a type's LineWeight.
            var weights = Enumerable.Range(1, 16).Select(w => new SimpleItemVM(w.ToString(), (long)w)).ToList();
            var patterns = new FilteredElementCollector(document).OfClass(typeof(LinePatternElement)).Select(p => new SimpleItemVM(p.Name, p.Id.Value)).ToList();
            var materials = new FilteredElementCollector(document).OfClass(typeof(Material)).Select(m => new SimpleItemVM(m.Name, m.Id.Value)).ToList();
            // The three calculation modes carry ids 0, 1 and 2; no item is moved onto one of them,
            // so each item starts on None.
            var calculationModes = new List<SimpleItemVM> { new SimpleItemVM("None", 0L), new SimpleItemVM("Flow", 1L), new SimpleItemVM("All", 2L) };
            // Piping types get empty fluid and temperature lists and ventilation types get null
            // ones, so only piping items have those views; every item is read as existing, not
            // new.
            PipingSystemTypes = new SystemTypeListVM(new FilteredElementCollector(document).OfClass(typeof(PipingSystemType)).Cast<MEPSystemType>()
                .Select(t => new SystemTypeItemVM(t, calculationModes, new List<SimpleItemVM>(), new List<SimpleItemVM>(), weights, patterns, materials, false)).ToList());
            VentilationSystemTypes = new SystemTypeListVM(new FilteredElementCollector(document).OfClass(typeof(MechanicalSystemType)).Cast<MEPSystemType>()
                .Select(t => new SystemTypeItemVM(t, calculationModes, null, null, weights, patterns, materials, false)).ToList());
        }

        public Domain Domain { get; }

        public SystemTypeListVM PipingSystemTypes { get; }

        public SystemTypeListVM VentilationSystemTypes { get; }

        public void Dispose()
        {
            PipingSystemTypes.SystemTypes.Clear();
            VentilationSystemTypes.SystemTypes.Clear();
        }
    }
}
