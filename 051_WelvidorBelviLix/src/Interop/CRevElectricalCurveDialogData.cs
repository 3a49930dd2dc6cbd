// BelviLix element and calculation layer (Welvidor.BelviLix): what the drawing dialog chose for a new cable tray or conduit beyond the common choices: system and codes.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevElectricalCurveDialogData : CRevCurveDialogData
    {
        public CRevElectricalCurveDialogData(Document document) : base(document)
        {
        }

        /// <summary>The electrical system's code; "-" for none.</summary>
        public string selectedSystemCode { get; set; } = "-";

        /// <summary>The electrical system's name; "-" for none.</summary>
        public string selectedSystem { get; set; } = "-";

        public string selectedInstallationCode { get; set; } = string.Empty;

        public string selectedInstallationCodeDescription { get; set; } = string.Empty;

        public string selectedStatusCode { get; set; } = string.Empty;

        public string selectedStatusCodeDescription { get; set; } = string.Empty;

        /// <summary>The classification values of the system (parameter name, value) that new curves take: those of the reference curve.</summary>
        public Dictionary<string, string> systemClassificationValues { get; } = new Dictionary<string, string>();
    }
}
