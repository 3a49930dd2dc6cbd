using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using BrabeRex;

namespace DrareRex
{
    /// <summary>The user's picks of supports: one (with its pick point), or several by unique id.</summary>
    internal static class SHSelectionUtil
    {
        public static Element pickSH(Selection selection, UIDocument uiDoc, bool preSelect, ref Point3D pickPt)
        {
            return pickSH(selection, uiDoc, preSelect, null, ref pickPt);
        }

        /// <summary>
        /// With preSelect, a single support already selected is taken; else the user picks one
        /// (among refShIds when given). The pick point is in mm.
        /// </summary>
        public static Element pickSH(Selection selection, UIDocument uiDoc, bool preSelect, List<string> refShIds, ref Point3D pickPt)
        {
            Document doc = uiDoc.Document;
            SHFilter filter = refShIds == null ? new SHFilter(doc) : new SHFilter(doc, refShIds);
            if (preSelect)
            {
                List<Element> selected = selection.GetElementIds().Select(id => doc.GetElement(id)).Where(e => e != null && filter.AllowElement(e)).ToList();
                if (selected.Count == 1)
                {
                    if (selected[0].Location is LocationPoint lp)
                        pickPt = ConvertUtility.ConvertMetricValue(lp.Point);
                    return selected[0];
                }
            }
            Reference reference = selection.PickObject(ObjectType.Element, filter);
            if (reference == null)
                return null;
            if (reference.GlobalPoint != null)
                pickPt = ConvertUtility.ConvertMetricValue(reference.GlobalPoint);
            return doc.GetElement(reference.ElementId);
        }

        public static void pickSHObjects(Selection selection, UIDocument uiDoc, ref List<string> shIds, bool preselect)
        {
            Module1.kx(selection, uiDoc, ref shIds, preselect);
        }
    }
}
