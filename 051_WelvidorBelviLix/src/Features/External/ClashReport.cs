using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.ClashDetection;

namespace Welvidor.BelviLix.Features.External
{
    /// <summary>
    /// The clash checking: the clashes in the range chosen, kept as the document's report. A report opened to be
    /// kept (ReportOpeningMethod.save) re-checks its issues, open or solved now, and takes the new clashes beside them;
    /// otherwise the clashes found replace it.
    /// </summary>
    public class ClashReport : FeatureImplementationBase
    {
        /// <summary>The report's issues by document.</summary>
        public static readonly Dictionary<Document, List<ClashData>> Issues = new Dictionary<Document, List<ClashData>>();

        public ClashReport(UIApplication uiApp)
            : base(uiApp)
        {
        }

        public override bool Do()
        {
            UIDocument uidoc = UiApplication.ActiveUIDocument;
            Open(uidoc.Document, ClashInterface.RunExportToBCF(uidoc));
            return true;
        }

        public static void Open(Document doc, ClashCommandData data)
        {
            if (data.eventid != eventCmd.bcfreport)
            {
                return;
            }
            List<ClashData> issues;
            if (data.reportOpeningMethod != ReportOpeningMethod.save || !Issues.TryGetValue(doc, out issues))
            {
                Issues[doc] = data.clashes;
                return;
            }
            ClashInterface.UpdateClashes(doc, issues);
            issues.AddRange(data.clashes.Where(c => !issues.Any(i => i.clashElementIds.SequenceEqual(c.clashElementIds))));
        }
    }
}
