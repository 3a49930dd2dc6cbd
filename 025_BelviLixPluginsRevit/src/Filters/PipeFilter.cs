/*
 * Accepts only pipes whose piping system has one of the system types given at construction. A null
 * or empty list rejects everything, as does a pipe without a piping system or any exception.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;

namespace BelviLix.Plugins.Revit.Filters
{
    public class PipeFilter : ISelectionFilter
    {
        public PipeFilter(List<PipeSystemType> pipeSystemTypes)
        {
            PipeSystemTypes = pipeSystemTypes;
        }

        public bool AllowElement(Element element)
        {
            try
            {
                if (PipeSystemTypes == null || PipeSystemTypes.Count == 0)
                    return false;

                if (element.Category != null && element.CategoryIdValue() == (long)BuiltInCategory.OST_PipeCurves)
                {

                    // The category check alone does not guarantee a Pipe, and this pattern match
                    // also provides the typed object used to read MEPSystem.
                    if (element is Pipe pipe)
                    {
                        var pipeSystem = pipe.MEPSystem;

                        // A null MEPSystem, or any system that is not a PipingSystem, fails this
                        // pattern and the pipe is rejected.
                        if (pipeSystem is PipingSystem pipingSystem)
                        {
                            if (PipeSystemTypes.Any(pipeSystemType => pipingSystem.SystemType == pipeSystemType))
                                return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }

        private List<PipeSystemType> PipeSystemTypes { get; }
    }
}
