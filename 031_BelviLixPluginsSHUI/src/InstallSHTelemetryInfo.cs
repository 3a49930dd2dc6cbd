using System.Collections.Generic;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>What the install dialogs report of an installed support: its family, symbol, manufacturer, steel specs and first MEP's system, shape and size.</summary>
    public class InstallSHTelemetryInfo : TelemetryBaseInfo
    {
        public string FamilyName { get; set; }

        public string SymbolName { get; set; }

        public string ManufacturerCode { get; set; }

        public List<string> SteelSpecs { get; } = new List<string>();

        public int MEPSystem { get; set; }

        public int MEPShape { get; set; }

        public string MEPSize { get; set; } = "";

        /// <summary>Whether the family's symbol was already in the model.</summary>
        public bool IsSymbolExisted { get; set; }
    }
}
