// BelviLix element and calculation layer (Welvidor.BelviLix): what the drawing dialog chose for a new duct or pipe beyond the common choices: insulation, size locks, sizing, codes.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevPvCurveDialogData : CRevCurveDialogData
    {
        public CRevPvCurveDialogData(Document document) : base(document)
        {
        }

        /// <summary>The name of the insulation type new curves get; empty for none.</summary>
        public string selectedInsulation { get; set; } = string.Empty;

        public bool isDiameterSizeLock { get; set; }

        public bool isWidthSizeLock { get; set; }

        public bool isHeightSizeLock { get; set; }

        /// <summary>The sizing method new curves are sized by later; empty for the project's default.</summary>
        public string selectedSizingMethod { get; set; } = string.Empty;

        public string selectedInstallationCode { get; set; } = string.Empty;

        public string selectedInstallationCodeDescription { get; set; } = string.Empty;

        public string selectedStatusCode { get; set; } = string.Empty;

        public string selectedStatusCodeDescription { get; set; } = string.Empty;
    }
}
