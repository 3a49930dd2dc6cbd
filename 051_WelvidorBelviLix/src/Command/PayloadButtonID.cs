/*
 * Gives each button of the pipe panels an int id equal to the number of the CommandId its command
 * uses, so a button's id and its command's number are the same value. The names group the buttons
 * by branch: PipeBranch, PipeSystemBranch, PipingExtensionsBranch and PipingSystemBranch. A
 * button's name often differs from its CommandId member, so find a button through its constant and
 * not by matching names.
 */
namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// The ids of the pipe panel's buttons: each is the number of the CommandId of the command that the button runs.
    /// </summary>
    public static class PayloadButtonID
    {
        /// <summary>
        /// These are const fields, so their values are copied into each calling assembly when it is
        /// compiled. A renumbered CommandId reaches a caller only after that caller is rebuilt. Two
        /// buttons share an id whenever their CommandId members share a value, and nothing here
        /// checks for that.
        /// </summary>
        public const int PipeBranch_AddBendSymbols = (int)CommandId.AddBendSymbols;
        public const int PipeBranch_ComponentSizing = (int)CommandId.ComponentSizingPiping;
        public const int PipeBranch_CreateGenericDrainageManhole = (int)CommandId.DrainageManholeCreator;
        public const int PipeBranch_CreatePipeSeries = (int)CommandId.PipeSeries;
        public const int PipeBranch_CreateSewerSeries = (int)CommandId.SewerSeries;
        public const int PipeBranch_DrawPipeOptions = (int)CommandId.DrawPipeOptions;
        public const int PipeBranch_DrawPipe_Draw = (int)CommandId.DrawPipe;
        /// <summary>
        /// The Dw and DrySprinkler buttons run the Spr commands: DrySprCalculation, SprCalculation
        /// and SprSizing.
        /// </summary>
        public const int PipeBranch_DrySprinklerCalculation = (int)CommandId.DrySprCalculation;
        public const int PipeBranch_DwCalculation = (int)CommandId.SprCalculation;
        public const int PipeBranch_DwSizing = (int)CommandId.SprSizing;
        /// <summary>
        /// PipeBranch_GasSizing runs CommandId.GasCalculation.
        /// </summary>
        public const int PipeBranch_GasSizing = (int)CommandId.GasCalculation;
        public const int PipeBranch_HeatingBalancing = (int)CommandId.HeatingBalancing;
        public const int PipeBranch_HeatingPressureDrop = (int)CommandId.PipePressureDrop;
        public const int PipeBranch_HeatingSizing = (int)CommandId.HeatingSizing;
        /// <summary>
        /// The product-change button runs CommandId.InstallProduct, and the wizard button runs
        /// CommandId.PipeCon.
        /// </summary>
        public const int PipeBranch_PipeProductChange = (int)CommandId.InstallProduct;
        public const int PipeBranch_PipeSeriesUpdater = (int)CommandId.PipeSeriesUpdater;
        public const int PipeBranch_PipeWizard = (int)CommandId.PipeCon;
        public const int PipeBranch_RemoveBendSymbols = (int)CommandId.RemoveBendSymbols;
        public const int PipeBranch_RouteDrawing = (int)CommandId.PipeRoutingTool;
        public const int PipeBranch_SewerFlowCalculation = (int)CommandId.SewerFlowCalc;
        public const int PipeBranch_UpdateGenericDrainageManhole = (int)CommandId.DrainageManholeUpdater;
        public const int PipeBranch_WaterBalancing = (int)CommandId.WaterBalancing;
        public const int PipeBranch_WaterSizing = (int)CommandId.WaterSizing;
        /// <summary>
        /// PipeSystemBranch here and PipingSystemBranch below are two different prefixes.
        /// </summary>
        public const int PipeSystemBranch_ChangeSystem = (int)CommandId.ChangeSystem;
        public const int PipingExtensionsBranch_AddConnectionNode = (int)CommandId.ConnectionNodeP;
        public const int PipingExtensionsBranch_AddDwDesignArea = (int)CommandId.SprDesignArea;
        public const int PipingExtensionsBranch_CirculationPoint = (int)CommandId.CirculationPoint;
        public const int PipingExtensionsBranch_ComponentNumbering = (int)CommandId.PipePartNumbering;
        /// <summary>
        /// PipingExtensionsBranch_ConnectionNodes runs WaterDeviceGroups, while AddConnectionNode
        /// runs ConnectionNodeP.
        /// </summary>
        public const int PipingExtensionsBranch_ConnectionNodes = (int)CommandId.WaterDeviceGroups;
        public const int PipingExtensionsBranch_ConvertToFlex = (int)CommandId.RigidToFlexPipe;
        public const int PipingExtensionsBranch_ErrorsAndWarnings = (int)CommandId.ErrorsAndWarningsPiping;
        public const int PipingExtensionsBranch_Floorheat = (int)CommandId.Floorheat;
        public const int PipingExtensionsBranch_GasDiversity = (int)CommandId.GasDiversity;
        public const int PipingExtensionsBranch_HCDiversity = (int)CommandId.HeatingDiversity;
        public const int PipingExtensionsBranch_ManagePipeNodeLiks = (int)CommandId.ManageConnectionNodePipeLink;
        public const int PipingExtensionsBranch_PipeNodeLiks = (int)CommandId.ConnectionNodePipeLink;
        public const int PipingExtensionsBranch_Plug = (int)CommandId.Plug;
        public const int PipingExtensionsBranch_SewerConnections = (int)CommandId.SewerDeviceCon;
        public const int PipingExtensionsBranch_SmartConnections = (int)CommandId.SprinklerCon;
        public const int PipingExtensionsBranch_Valve = (int)CommandId.ValveTool;
        /// <summary>
        /// PipingExtensionsBranch_WaterDemand runs CommandId.Simultaneity.
        /// </summary>
        public const int PipingExtensionsBranch_WaterDemand = (int)CommandId.Simultaneity;
        public const int PipingSystemBranch_SystemTypeManager = (int)CommandId.SystemTypeManager;
    }
}
