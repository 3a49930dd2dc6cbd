/*
 * Carries string-keyed lists of updated and deleted regions and per-region clearance heights with
 * a Document; the document and all three dictionaries start null.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;


namespace Welvidor.BelviLix.ClashDetection
{
    public class ClearanceUndoDrawingData
    {
        public Dictionary<string, List<string>> UpdatedRegions;
        public Dictionary<string, List<string>> DeletedRegions;
        public Dictionary<string, Dictionary<string, double>> RegionClearanceHeight;
        public Document CurrentDoc;
        public ClearanceUndoDrawingData()
        {
            CurrentDoc = null;
        }
    }
}
