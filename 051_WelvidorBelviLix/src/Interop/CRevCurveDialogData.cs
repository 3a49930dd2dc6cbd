// BelviLix element and calculation layer (Welvidor.BelviLix): what the drawing tools' dialogs chose for the next curve: type, size, branch, system, junction, offset.
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public class CRevCurveDialogData
    {
        public CRevCurveDialogData(Document document)
        {
            this.document = document;
        }

        public Document document { get; }

        public CRevCurveType selectedCurveType { get; set; }

        public DimensionData selectedSize { get; set; }

        public ElementType selectedBranchType { get; set; }

        public MEPSystemType selectedSystemType { get; set; }

        public PreferredJunctionType selectedJunctionType { get; set; }

        /// <summary>Offset of the curve from its level, in internal units.</summary>
        public double selectedOffset { get; set; }

        /// <summary>Whether the tool goes on drawing after this curve.</summary>
        public bool continueDrawing { get; set; }
    }
}
