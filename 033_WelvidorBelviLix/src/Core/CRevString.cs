/*
 * Looks up the add-in's texts by numeric id, handing each lookup to the GUI's LocalString so that
 * add-in and GUI texts come from the same store. It also holds the numeric ids used by the
 * electrical ribbon, the selection filter and the piping ribbon. These id sets live in separate
 * number blocks (80001–80071, 80201–80202, 80301–80391), so one int space serves all of them
 * without overlap. Every call passes the English default along with the id, so each call site
 * carries the text used when the id has no entry.
 */
using System.IO;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The add-in's texts. A text is asked for by its id with its English default, and found as the
    /// GUI's texts are (LocalString, through PmResources); the default is shown where none is found.
    /// </summary>
    public static class CRevString
    {
        public static string localStr(int id, string defaultText)
        {
            // The result depends only on LocalString.Get. Where an id has no entry, the same id
            // with a different default gives a different text, so every caller of one id should
            // pass the same default.
            return Welvidor.BelviLix.GUI.Utility.LocalString.Get(id, defaultText);
        }

        public static string localStr(Welvidor.BelviLix.Interop.Utils.CommonTxtId id, string defaultText)
        {
            // CommonTxtId values are cast to int, so they share the number space of the int ids; a
            // CommonTxtId equal to 80001 would fetch the same text as id.CABLE_LAYOUT.
            return localStr((int)id, defaultText);
        }

        /// <summary>The file name of a path without its folder and extension.</summary>
        public static string nameFromPath(string path)
        {
            // GetFileNameWithoutExtension drops the folder and only the last extension, so
            // "C:\Projects\Plant.v2.rvt" gives "Plant.v2". A null path is passed on as an empty
            // one rather than as null.
            return Path.GetFileNameWithoutExtension(path ?? string.Empty);
        }

        /// <summary>Text ids of the electrical ribbon.</summary>
        public static class id
        {
            /// <summary>
            /// The values follow the alphabetical order of the names from 80001 with no gaps. Any
            /// added id must stay below 80201, where the selection filter's block starts.
            /// </summary>
            public const int CABLE_LAYOUT = 80001;
            public const int CABLE_TRAY = 80002;
            public const int CABLE_TRAY_SERIES = 80003;
            public const int CALCULATION = 80004;
            public const int CALCULATION_TIP = 80005;
            public const int CONDUIT = 80006;
            public const int CONDUIT_SERIES = 80007;
            public const int CONTEXT_CABLE_LAYOUT = 80008;
            public const int CONTEXT_CABLE_PACKET_CONNECTION = 80009;
            public const int CONTEXT_CREATE_CABLE_TRAY_SERIES = 80010;
            public const int CONTEXT_CREATE_CONDUIT_SERIES = 80011;
            public const int CONTEXT_DRAW_WIRE = 80012;
            public const int DBOX_DRAW_PACKET = 80013;
            public const int DBOX_DRAW_PACKET_TOOLTIP = 80014;
            public const int DIALUX = 80015;
            public const int DIALUX_CMDS = 80016;
            public const int DISTRIBUTION = 80017;
            public const int DISTRIBUTION_CALCULATION = 80018;
            public const int DISTRIBUTION_CALCULATION_TIP = 80019;
            public const int DISTRIBUTION_RESET = 80020;
            public const int DISTRIBUTION_RESET_TIP = 80021;
            public const int DISTRIBUTION_TIP = 80022;
            public const int DRAW_CABLE_TRAY = 80023;
            public const int DRAW_CABLE_TRAY_3D_ROUTE = 80024;
            public const int DRAW_CABLE_TRAY_WITH_OPTIONS = 80025;
            public const int DRAW_CONDUIT = 80026;
            public const int DRAW_CONDUIT_3D_ROUTE = 80027;
            public const int DRAW_CONDUIT_WITH_OPTIONS = 80028;
            public const int EDIT_CABLE_LAYOUT = 80029;
            public const int EDIT_CABLE_LAYOUT_TIP = 80030;
            public const int ELECTRICAL_CALC_CONTEXT_TAB = 80031;
            public const int ELECTRICAL_TOOLS_CONTEXT_TAB = 80032;
            public const int EXPORT_NETWORK = 80033;
            public const int EXPORT_NETWORK_TOOLTIP = 80034;
            public const int EXPORT_TO_DIALUX = 80035;
            public const int EXPORT_TO_DIALUX_TIP = 80036;
            /// <summary>
            /// Where a label and its tooltip sort next to each other, the tooltip is one higher, as
            /// with 80037 and 80038. DISTRIBUTION (80017) and DISTRIBUTION_TIP (80022) are apart
            /// because the ids follow name order.
            /// </summary>
            public const int HIDE_CABLE_LAYOUT_CONNECTIONS = 80037;
            public const int HIDE_CABLE_LAYOUT_CONNECTIONS_TIP = 80038;
            public const int HIDE_PACKET_CIRCUIT_CONNECTIONS = 80039;
            public const int HIDE_PACKET_CIRCUIT_CONNECTIONS_TIP = 80040;
            public const int IMPORT_FROM_DIALUX = 80041;
            public const int IMPORT_FROM_DIALUX_TIP = 80042;
            public const int IMPORT_NETWORK = 80043;
            public const int IMPORT_NETWORK_TOOLTIP = 80044;
            public const int INSTALL_PRODUCT = 80045;
            public const int INSTALL_PRODUCT_TIP = 80046;
            public const int PACKET_CIRCUIT_CONNECTIONS = 80047;
            public const int PANEL_BORDER_ARROW = 80048;
            public const int PANEL_BORDER_ARROW_TIP = 80049;
            public const int RIMS_HIDE_CONDUIT_OPT = 80050;
            public const int RIMS_HIDE_RISE_ARROWS_OPT = 80051;
            public const int RIMS_HIDE_RISE_ARROWS_TIP = 80052;
            public const int RIMS_MANAGE_BACKBOX_BTN = 80053;
            public const int RIMS_MANAGE_ELECTRICAL_TO_MECHANICAL = 80054;
            public const int RIMS_MANAGE_ELECTRICAL_TO_MECHANICAL_TOOLTIP = 80055;
            public const int RIMS_SHOW_RISE_ARROWS_OPT = 80056;
            public const int RIMS_SHOW_RISE_ARROWS_TIP = 80057;
            public const int RIMS_UNHIDE_CONDUIT_OPT = 80058;
            public const int SHOW_CABLE_LAYOUT_CONNECTIONS = 80059;
            public const int SHOW_CABLE_LAYOUT_CONNECTIONS_TIP = 80060;
            public const int SHOW_PACKET_CIRCUIT_CONNECTIONS = 80061;
            public const int SHOW_PACKET_CIRCUIT_CONNECTIONS_TIP = 80062;
            public const int SYMBOL_ORGANIZER = 80063;
            public const int SYMBOL_ORGANIZER_TIP = 80064;
            public const int UNLINK_SPACES = 80065;
            public const int UNLINK_SPACES_TIP = 80066;
            public const int UPDATE_CABLE_LAYOUT = 80067;
            public const int UPDATE_CABLE_LAYOUT_TIP = 80068;
            public const int WIRE = 80069;
            public const int WIRE_TYPE_MANAGEMENT_FUNCTIONS = 80070;
            /// <summary>
            /// 80071 is the last electrical id, so the next free number in this block is 80072.
            /// </summary>
            public const int WIRE_TYPE_MANAGEMENT_TIP = 80071;
        }

        /// <summary>Text ids of the selection filter.</summary>
        public static class StringId
        {
            /// <summary>
            /// These are plain int constants like those in id, so they go straight to localStr(int,
            /// ...).
            /// </summary>
            public const int FilterPickerOne = 80201;
            public const int Loading = 80202;
        }

        /// <summary>Text ids of the piping ribbon.</summary>
        public enum EStringId
        {
            /// <summary>
            /// Unlike the two classes above, this is an enum, so callers cast a member to int for
            /// localStr. The values are set explicitly, so reordering or adding members never moves
            /// an existing id.
            /// </summary>
            EStrId_3DPipeText = 80301,
            EStrId_AddBendOnText = 80302,
            EStrId_AddBendOnToolTip = 80303,
            EStrId_AddDrainageManhole = 80304,
            EStrId_AddDrainageManholeToolTip = 80305,
            EStrId_AddPipeConnectNodeText = 80306,
            EStrId_AddPipeConnectNodeToolTip = 80307,
            EStrId_CalculationText = 80308,
            EStrId_CalculationToolTip = 80309,
            EStrId_CirculationPointText = 80310,
            EStrId_CirculationPointToolTip = 80311,
            EStrId_CreatePipeSeriesText = 80312,
            EStrId_CreatePipeSeriesToolTip = 80313,
            EStrId_CreateSewerSeriesText = 80314,
            EStrId_CreateSewerSeriesToolTip = 80315,
            EStrId_DrainageManholeHeaderText = 80316,
            EStrId_DrySprinklerCalculation_Text = 80317,
            EStrId_DrySprinklerCalculation_ToolTip = 80318,
            EStrId_DwCalculation_Text = 80319,
            EStrId_DwCalculation_ToolTip = 80320,
            EStrId_DwDesignareaText = 80321,
            EStrId_DwDesignareaToolTip = 80322,
            EStrId_DwSizing_Text = 80323,
            EStrId_DwSizing_ToolTip = 80324,
            EStrId_ErrorsAndWarnings = 80325,
            EStrId_ErrorsAndWarningsToolTip = 80326,
            EStrId_FireHydrant_DesignAreaText = 80327,
            EStrId_FireHydrant_DesignAreaToolTip = 80328,
            EStrId_FloorheatText = 80329,
            EStrId_FloorheatToolTip = 80330,
            EStrId_GasCalculation_Text = 80331,
            EStrId_GasCalculation_ToolTip = 80332,
            EStrId_GasDiversityText = 80333,
            EStrId_GasDiversityToolTip = 80334,
            EStrId_GeneratePipeSeriesHeaderText = 80335,
            EStrId_HCDiversityText = 80336,
            EStrId_HCDiversityToolTip = 80337,
            EStrId_HeatingBalancing_Text = 80338,
            EStrId_HeatingBalancing_ToolTip = 80339,
            EStrId_HeatingPressureDropText = 80340,
            EStrId_HeatingPressureDropToolTip = 80341,
            EStrId_HeatingSizing_Text = 80342,
            EStrId_HeatingSizing_ToolTip = 80343,
            EStrId_ManagePipeNodeLiksText = 80344,
            EStrId_ManagePipeNodeliksToolTip = 80345,
            EStrId_PartNumberingText = 80346,
            EStrId_PartNumberingToolTip = 80347,
            EStrId_PipeNodeLiksText = 80348,
            EStrId_PipeNodeliksToolTip = 80349,
            EStrId_PipeOptionsText = 80350,
            EStrId_PipeOptionsToolTip = 80351,
            EStrId_PipeProductChangeText = 80352,
            EStrId_PipeProductChangeToolTip = 80353,
            EStrId_PipeSeriesUpdaterHeaderText = 80354,
            EStrId_PipeSeriesUpdaterHeaderToolTip = 80355,
            EStrId_PipeSizingComponentSizingText = 80356,
            EStrId_PipeSystemTypeManager = 80357,
            EStrId_PipeSystemTypeManagerTooltip = 80358,
            EStrId_PipeText = 80359,
            EStrId_PipeToolTip = 80360,
            EStrId_PipeWizard = 80361,
            EStrId_PipingExtensionsConvertToFlex = 80362,
            EStrId_PipingExtensionsConvertToFlexToolTip = 80363,
            EStrId_PipingExtensionsHeaderText = 80364,
            EStrId_PipingExtensionsToolTip = 80365,
            EStrId_PipingSystemChangeSystemText = 80366,
            EStrId_PipingSystemChangeSystemToolTip = 80367,
            EStrId_PipingSystemToolsBranchText = 80368,
            EStrId_PipingToolsBranchText = 80369,
            EStrId_PipingWizard = 80370,
            EStrId_PiplingExtensionsSewerConnectionWizard = 80371,
            EStrId_PlugText = 80372,
            EStrId_PlugToolTip = 80373,
            EStrId_RemoveBendOffText = 80374,
            EStrId_RemoveBendOffToolTip = 80375,
            EStrId_SewerConnectionToolTip = 80376,
            EStrId_SewerFlowCalc1 = 80377,
            EStrId_SewerFlowCalc2 = 80378,
            EStrId_SmartConnection = 80379,
            EStrId_SmartConnection2 = 80380,
            EStrId_UpdateDrainageManhole = 80381,
            EStrId_UpdateDrainageManholeToolTip = 80382,
            EStrId_ValveText = 80383,
            EStrId_ValveToolTip = 80384,
            EStrId_WaterBalancing_Text = 80385,
            EStrId_WaterBalancing_ToolTip = 80386,
            EStrId_WaterDemandText = 80387,
            EStrId_WaterDemandToolTip = 80388,
            EStrId_WaterDeviceGroupsText = 80389,
            EStrId_WaterSizing_Text = 80390,
            /// <summary>
            /// The block ends at 80391. An added member needs an explicit value that stays clear of
            /// the electrical and selection filter ranges.
            /// </summary>
            EStrId_WaterSizing_ToolTip = 80391,
        }
    }
}
