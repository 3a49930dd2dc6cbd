using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.UI;

namespace Welvidor.RevitCommonUtils.Environment
{
    /// <summary>
    /// Names of Revit's own commands that the add-in watches.
    /// </summary>
    public static class CommandIds
    {
        /// <summary>
        /// Revit's MEP commands.
        /// </summary>
        public static class MEP
        {
            public const string MepPnModeler = "ID_MEP_PN_MODELER";
            public const string ToggleFabPartBrowser = "ID_TOGGLE_FABPART_BROWSER";
            public const string FabricationPartStartMpr = "ID_FABRICATION_PART_START_MPR";
        }

        /// <summary>
        /// The command ids of every name in MEP.
        /// </summary>
        public static List<RevitCommandId> AllMEPCommands =>
            typeof(MEP).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral)
                .Select(f => RevitCommandId.LookupCommandId((string)f.GetValue(null)))
                .Where(id => id != null)
                .ToList();
    }
}
