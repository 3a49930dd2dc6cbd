/*
 * Gives the ribbon code constant names for command ids. Each is a compile-time alias, so ECMDS.X
 * and the CommandId it names are the same value and compare equal. Because they are const, code
 * that uses them gets the CommandId value built in when it compiles.
 */
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The ribbon buttons' command ids: each is the CommandId of the command that the button runs.
    /// </summary>
    public static class ECMDS
    {
        /// <summary>
        /// Several of these ids, About and Cfu among them, have no entry in CRevFeatureDispatcher's
        /// table, so create returns null for them.
        /// </summary>
        public const CommandId ABOUT_CMD = CommandId.About;
        public const CommandId BATCH_EXPORT_TO_IFC = CommandId.IfcBatchExport;
        public const CommandId BCF_MANAGER_CMD = CommandId.BcfManager;
        /// <summary>
        /// Bom here and BatchExportBom below are different ids, yet the dispatcher builds a
        /// BillOfMaterialsBatchExport for both.
        /// </summary>
        public const CommandId BILLOF_MATERIAL_CMD = CommandId.Bom;
        public const CommandId CHECK_FOR_UPDATE_CMD = CommandId.Cfu;
        public const CommandId CLASH_CHECKING_CMD = CommandId.ClashReport;
        public const CommandId CLASH_SETTINGS_CMD = CommandId.ClashTool;
        public const CommandId CLEARANCE_ANALYSIS_GRIDS_CMD = CommandId.ClearanceAnalysisForGrids;
        public const CommandId CLEARANCE_ANALYSIS_REGIONS_CMD = CommandId.ClearanceAnalysisForRegions;
        public const CommandId CLEARANCE_CHECK_SETTINGS_CMD = CommandId.ClearanceAnalysisSettings;
        public const CommandId CMD_BILL_OF_MATERIAL_BATCH_EXPORT = CommandId.BatchExportBom;
        /// <summary>
        /// Only the IDAICE variant has a dispatcher entry, which builds a SpaceParameterUpdate; the
        /// DB, IESVE and Riuska ids get null from create.
        /// </summary>
        public const CommandId CMD_SPACE_PARAMETER_UPDATE = CommandId.SpaceParameterUpdateIDAICE;
        public const CommandId CMD_SPACE_PARAMETER_UPDATE_DB = CommandId.SpaceParameterUpdateDB;
        public const CommandId CMD_SPACE_PARAMETER_UPDATE_IESVE = CommandId.SpaceParameterUpdateIESVE;
        public const CommandId CMD_SPACE_PARAMETER_UPDATE_RIUSKA = CommandId.SpaceParameterUpdateRiuska;
        public const CommandId CMD_SPACE_VIEW_IDA = CommandId.SpaceIdaView;
        public const CommandId CMD_SPACE_VIEW_IDA_SETTINGS = CommandId.SpaceIdaViewSettings;
        public const CommandId EDIT_VOIDS_CMD = CommandId.EditProvision;
        public const CommandId EXPORT_TO_EXCEL_CMD = CommandId.SpreadSheetExport;
        public const CommandId EXPORT_TO_IFC_CMD = CommandId.IfcExport;
        public const CommandId HELP_CMD = CommandId.LocalHelp;
        public const CommandId HELP_ONLINE_CMD = CommandId.OnlineHelp;
        public const CommandId HELP_WHATSNEW_CMD = CommandId.WhatsNew;
        public const CommandId IMPORT_FROM_EXCEL_CMD = CommandId.SpreadSheetImport;
        public const CommandId LICENSE_CMD = CommandId.Lmu;
        /// <summary>
        /// ManageDataset and ProjectWizard are among the ids the dispatcher knows, and it builds
        /// the feature classes of the same names for them.
        /// </summary>
        public const CommandId MANAGE_DATASET_CMD = CommandId.ManageDataset;
        public const CommandId MODIFY_DATASET_CMD = CommandId.ModifyDataset;
        public const CommandId PROJECT_WIZARD = CommandId.ProjectWizard;
        public const CommandId PROP_SET_MANAGER_CMD = CommandId.PropSetManager;
        public const CommandId PROV_FOR_VOIDS_AUTOMATIC_CMD = CommandId.PovAutomatic;
        public const CommandId PROV_FOR_VOIDS_MANUAL_CMD = CommandId.PovManual;
        public const CommandId REMOVE_PROD_INFO_CMD = CommandId.ProductInfoRemoval;
        public const CommandId SEARCH_PRODUCT_CMD = CommandId.DalneNexConnect;
        public const CommandId SELECT_DATASET_CMD = CommandId.DesignData;
        public const CommandId SETTINGS_CMD = CommandId.Options;
        public const CommandId SET_IFC_TYPE = CommandId.SetIfcType;
        public const CommandId SPLIT_SEGMENT_CMD = CommandId.SplitSegments;
    }
}
