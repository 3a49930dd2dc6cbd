/*
 * Builds the descriptions of four ribbon panels for the Revit add-in: project management, create,
 * clash/clearance and export/import. Each read-only property constructs a new
 * CRevRibbonPanelTemplate on every read and fills it with button models, stacked groups and
 * drop-down composites. Each button pairs the PushButtonData returned by CommandUtils with an
 * ECMDS id and icon images. The data carries localized label and description ids with English
 * text, plus a command type obtained from getCmdType by fully qualified class name. The project
 * panel reads m_dalneNexConnectAssemblyFound and m_dalneNexConnectAssemblyLocation, so those
 * fields must be set before that property is read. The properties only return templates and do not
 * place them on the Revit ribbon themselves.
 */
using Autodesk.Revit.UI;
using QuateZo;
using Welvidor.BelviLix.Command;
using System;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Utility.Misc;

namespace Welvidor.BelviLix
{
    public partial class CRevBelviLixRibbonPanelTemplateFactory
    {
        /// <summary>
        /// Chooses the layout of the third stacked group in commonProjectPanelTemplate and is read
        /// on each access. It starts false, so unless something sets it first, the project panel
        /// gets a two-button stack and no Search Products button.
        /// </summary>
        bool m_dalneNexConnectAssemblyFound = false;
        /// <summary>
        /// Path of the assembly that holds the Search Products command. It is read only when
        /// m_dalneNexConnectAssemblyFound is true.
        /// </summary>
        string m_dalneNexConnectAssemblyLocation;
        AssemblyTypeCache m_asmTypeCache = null;
        bool m_useLoader = false;
        /// <summary>
        /// Each read builds a fresh "Project Management" panel by calling addItem in this sequence:
        /// a stack of three dataset buttons; a stack of Settings, About and the Help drop-down; a
        /// stack whose contents depend on m_dalneNexConnectAssemblyFound; and a standalone Project
        /// Wizard button.
        /// </summary>
        public CRevRibbonPanelTemplate commonProjectPanelTemplate
        {
            get
            {
                CRevRibbonPanelTemplate panelTemplate = null;
                // Reused as a scratch variable: each CreatePushBtnData result is handed to a
                // button model on the very next line, before the following call overwrites the
                // variable.
                PushButtonData pushButtonData = null;
                CRevRibbonButtonModel mdlBtnModDataset = null;
                CRevRibbonButtonModel mdlBtnManDataset = null;
                CRevRibbonButtonModel mdlBtnSelDataset = null;
                PulldownButtonData pullDownButtonData = null;
                CRevRibbonButtonModel mdlBtnBelviLixOptions = null;
                CRevRibbonButtonModel mdlBtnAbout = null;
                CRevRibbonCompositeButtonModel mdlBtnHelp = null;
                CRevRibbonButtonModel mdlBtnWhatsNew;
                CRevRibbonButtonModel mdlBtnHelpLocal;
                CRevRibbonButtonModel mdlBtnHelpOnline;
                CRevRibbonButtonModel mdlBtnSearch = null;
                CRevRibbonButtonModel mdlBtnCheckForUpdates = null;
                CRevRibbonButtonModel mdlBtnLicense = null;

                // The title comes from CRevString.localStr, given the PANEL_TITLE_PROJECT id and
                // the English text "Project Management".
                panelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr((int)ESTR.PANEL_TITLE_PROJECT, "Project Management"));
                // Arguments run label id, label text, description id, description text, command
                // type; the \n in "Modify\nDataset" breaks the label onto two lines.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_MODIFY_DATASET, "Modify\nDataset", (int)ESTR.CMD_MODIFY_DATASET_DESC, "Modify BelviLix Dataset settings", getCmdType("Welvidor.BelviLix.CExtModifyDataset"));
                mdlBtnModDataset = new CRevRibbonButtonModel((int)ECMDS.MODIFY_DATASET_CMD, pushButtonData, RibbonImages.modifydataset16x16, RibbonImages.modifydataset32x32);

                // Manage Dataset passes CMD_MANAGE_DATASET for both the label id and the
                // description id, so both text slots are looked up with the same id.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_MANAGE_DATASET, "Manage Dataset", (int)ESTR.CMD_MANAGE_DATASET, "Manage Dataset", getCmdType("Welvidor.BelviLix.CExtManageDataset"));
                mdlBtnManDataset = new CRevRibbonButtonModel((int)ECMDS.MANAGE_DATASET_CMD, pushButtonData, RibbonImages.project16x16, RibbonImages.project32x32);

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_SELECT_DATASET, "Design Data", (int)ESTR.CMD_SELECT_DATASET_DESC, "Modify BelviLix Design Data settings", getCmdType("Welvidor.BelviLix.CExtDesignData"));
                mdlBtnSelDataset = new CRevRibbonButtonModel((int)ECMDS.SELECT_DATASET_CMD, pushButtonData, RibbonImages.selectdataset16x16, RibbonImages.selectdataset32x32);

                // The three dataset models are stacked in the order Modify, Manage, Design Data.
                panelTemplate.addItem(new CRevRibbonStackedItemModel(mdlBtnModDataset, mdlBtnManDataset, mdlBtnSelDataset));

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_BELVILIX_OPTIONS, "Settings", (int)ESTR.CMD_BELVILIX_OPTIONS_DESC, "Edit BelviLix Settings", getCmdType("Welvidor.BelviLix.CExtBelviLixOptions"));
                // The four-image overload takes, in order, the dark and light small icons and then
                // the dark and light large icons; the two-image calls above pass only a small and
                // a large icon.
                mdlBtnBelviLixOptions = new CRevRibbonButtonModel((int)ECMDS.SETTINGS_CMD, pushButtonData, RibbonImages.settings16x16_dark, RibbonImages.settings16x16_light, RibbonImages.settings_32x32_dark, RibbonImages.settings_32x32_light);

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_ABOUT_BELVILIX, "About", (int)ESTR.CMD_ABOUT_BELVILIX_DESC, "About BelviLix software", getCmdType("Welvidor.BelviLix.CExtAboutBelviLix"));
                // About passes its 16x16 dark and light images in the large-icon slots as well as
                // the small ones.
                mdlBtnAbout = new CRevRibbonButtonModel((int)ECMDS.ABOUT_CMD, pushButtonData, RibbonImages.about16x16_dark, RibbonImages.about16x16_light, RibbonImages.about16x16_dark, RibbonImages.about16x16_light);

                // Help is a drop-down with no command of its own; CreatePullDownBtnData takes the
                // Groups.HELP value first and no command type. The composite model that follows is
                // keyed by the ESTR value rather than an ECMDS id.
                pullDownButtonData = CommandUtils.CreatePullDownBtnData(Groups.HELP, (int)ESTR.CMD_HELP_BELVILIX, "Help", (int)ESTR.CMD_HELP_BELVILIX_DESC, "Open help documentation");
                mdlBtnHelp = new CRevRibbonCompositeButtonModel((int)ESTR.CMD_HELP_BELVILIX, pullDownButtonData, RibbonImages.help16x16_dark, RibbonImages.help16x16_light, RibbonImages.help16x16_dark, RibbonImages.help16x16_light);

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_WHATSNEW_BELVILIX, "What's New", (int)ESTR.CMD_WHATSNEW_BELVILIX_DESC, "What's New in BelviLix For Revit", getCmdType("Welvidor.BelviLix.CExtWhatsNewBelviLix"));
                mdlBtnWhatsNew = new CRevRibbonButtonModel((int)ECMDS.HELP_WHATSNEW_CMD, pushButtonData, RibbonImages.WhatsNew16x16, RibbonImages.WhatsNew16x16);
                // addSubItem appends to the drop-down, so its entries appear in call order: What's
                // New, Help, Online Help.
                mdlBtnHelp.addSubItem(mdlBtnWhatsNew);

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_HELP_LOCAL_BELVILIX, "Help", (int)ESTR.CMD_HELP_LOCAL_BELVILIX_DESC, "Open local help documentation", getCmdType("Welvidor.BelviLix.CExtHelpBelviLix"));
                mdlBtnHelpLocal = new CRevRibbonButtonModel((int)ECMDS.HELP_CMD, pushButtonData, RibbonImages.help16x16_dark, RibbonImages.help16x16_light, RibbonImages.help16x16_dark, RibbonImages.help16x16_light);
                mdlBtnHelp.addSubItem(mdlBtnHelpLocal);

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_HELP_ONLINE_BELVILIX, "Online Help", (int)ESTR.CMD_HELP_ONLINE_BELVILIX_DESC, "Open online help documentation", getCmdType("Welvidor.BelviLix.CExtOnlineHelpBelviLix"));
                mdlBtnHelpOnline = new CRevRibbonButtonModel((int)ECMDS.HELP_ONLINE_CMD, pushButtonData, RibbonImages.online_help_16x16_light, RibbonImages.online_help_16x16_light, RibbonImages.online_help_16x16_dark, RibbonImages.online_help_16x16_light);
                mdlBtnHelp.addSubItem(mdlBtnHelpOnline);

                // A stacked item can mix plain and composite models; here the Help drop-down is
                // the third member next to Settings and About.
                panelTemplate.addItem(new CRevRibbonStackedItemModel(mdlBtnBelviLixOptions, mdlBtnAbout, mdlBtnHelp));



                // Both branches build identical Check for Updates and License Management buttons.
                // With the flag set, Search Products is placed first in a three-item stack;
                // otherwise the stack holds only the two shared buttons, so a change to either
                // shared button must be made in both branches.
                if (m_dalneNexConnectAssemblyFound)
                {
                    // This overload takes no getCmdType result. It gets the assembly path from
                    // m_dalneNexConnectAssemblyLocation, the class name
                    // "DalneNex.Connect.Revit.Welvidor.Search" and the ECMDS id, so the command is
                    // resolved from that separate assembly.
                    pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_SEARCH_PRODUCT, "Search Products", (int)ESTR.CMD_SEARCH_PRODUCT_DESC, "Search for products", m_dalneNexConnectAssemblyLocation, "DalneNex.Connect.Revit.Welvidor.Search", ECMDS.SEARCH_PRODUCT_CMD);
                    mdlBtnSearch = new CRevRibbonButtonModel((int)ECMDS.SEARCH_PRODUCT_CMD, pushButtonData, RibbonImages.Search_16x16, RibbonImages.Search_32x32);

                    pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_UPDATES_BELVILIX, "Check for\nUpdates", (int)ESTR.CMD_UPDATES_BELVILIX_DESC, "Check for BelviLix updates", getCmdType("Welvidor.BelviLix.CExtCheckForUpdates"));
                    mdlBtnCheckForUpdates = new CRevRibbonButtonModel((int)ECMDS.CHECK_FOR_UPDATE_CMD, pushButtonData, RibbonImages.checkForUpdates16x16, RibbonImages.checkForUpdates32x32);

                    pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_LICENSE_BELVILIX, "License\nManagement", (int)ESTR.CMD_LICENSE_BELVILIX_DESC, "Start License Management Utility", getCmdType("Welvidor.BelviLix.CExtLicenseManagement"));
                    mdlBtnLicense = new CRevRibbonButtonModel((int)ECMDS.LICENSE_CMD, pushButtonData, RibbonImages.licMgmt16x16, RibbonImages.licMgmt32x32);

                    // The stack order is Search, Check for Updates, License Management.
                    panelTemplate.addItem(new CRevRibbonStackedItemModel(mdlBtnSearch, mdlBtnCheckForUpdates, mdlBtnLicense));
                }
                else
                {
                    // Same construction as the Check for Updates button in the branch above.
                    pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_UPDATES_BELVILIX, "Check for\nUpdates", (int)ESTR.CMD_UPDATES_BELVILIX_DESC, "Check for BelviLix updates", getCmdType("Welvidor.BelviLix.CExtCheckForUpdates"));
                    mdlBtnCheckForUpdates = new CRevRibbonButtonModel((int)ECMDS.CHECK_FOR_UPDATE_CMD, pushButtonData, RibbonImages.checkForUpdates16x16, RibbonImages.checkForUpdates32x32);

                    pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_LICENSE_BELVILIX, "License\nManagement", (int)ESTR.CMD_LICENSE_BELVILIX_DESC, "Start License Management Utility", getCmdType("Welvidor.BelviLix.CExtLicenseManagement"));
                    mdlBtnLicense = new CRevRibbonButtonModel((int)ECMDS.LICENSE_CMD, pushButtonData, RibbonImages.licMgmt16x16, RibbonImages.licMgmt32x32);

                    // Two-item stack used when the flag is false.
                    panelTemplate.addItem(new CRevRibbonStackedItemModel(mdlBtnCheckForUpdates, mdlBtnLicense));
                }

                // Project Wizard is added on its own after the stacks, and its label and
                // description both use the CMD_PROJECT_WIZARD id.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_PROJECT_WIZARD, "Project\nWizard", (int)ESTR.CMD_PROJECT_WIZARD, "Project Wizard", getCmdType("Welvidor.BelviLix.CExtProjectWizard"));
                panelTemplate.addItem(new CRevRibbonButtonModel((int)ECMDS.PROJECT_WIZARD, pushButtonData, RibbonImages.project_wizard_16x16, RibbonImages.project_wizard_32x32));

                // GC.KeepAlive keeps this factory instance reachable by the garbage collector up
                // to this point in the getter; it does not touch the template being returned.
                GC.KeepAlive(this);
                return panelTemplate;
            }
        }
        

        /// <summary>
        /// Each read builds a new "Create" panel: a Provision for Builderswork drop-down holding
        /// Manual, Automatic, a separator and Edit Provision, followed by a standalone Split
        /// Segments button.
        /// </summary>
        public CRevRibbonPanelTemplate commonCreatePanelTemplate
        {
            get
            {
                CRevRibbonPanelTemplate panelTemplate = null;
                PushButtonData pushButtonData = null;
                CRevRibbonCompositeButtonModel mdlBtnProvForVoids = null;
                panelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr((int)ESTR.PANEL_TITLE_CREATE, "Create"));

                PulldownButtonData pullDownButtonData = null;
                // The drop-down belongs to Groups.PROVFORBUILDERSWORK and uses
                // PROV_FOR_BUILDERS_WORK for both its label and description.
                pullDownButtonData = CommandUtils.CreatePullDownBtnData(Groups.PROVFORBUILDERSWORK, (int)ESTR.PROV_FOR_BUILDERS_WORK, "Provision for\nBuilderswork", (int)ESTR.PROV_FOR_BUILDERS_WORK, "Provision for\nBuilderswork");
                // The drop-down itself shows the automatic-provision icons, the same images the
                // Automatic sub-item uses below.
                mdlBtnProvForVoids = new CRevRibbonCompositeButtonModel((int)ESTR.PROV_FOR_BUILDERS_WORK, pullDownButtonData, RibbonImages.provision_for_voids_automatic_16_dark, RibbonImages.provision_for_voids_automatic_16_light, RibbonImages.provision_for_voids_automatic_32x32_dark, RibbonImages.provision_for_voids_automatic_32x32_light);

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.MANUAL_PROV_FOR_VOIDS, "Manual", (int)ESTR.MANUAL_PROV_FOR_VOIDS, "Manual", getCmdType("Welvidor.BelviLix.CExtSemiAutoPOV"));
                mdlBtnProvForVoids.addSubItem(new CRevRibbonButtonModel((int)ECMDS.PROV_FOR_VOIDS_MANUAL_CMD, pushButtonData, RibbonImages.provision_for_voids_16_dark, RibbonImages.provision_for_voids_16_light, RibbonImages.provision_for_voids_32x32_dark, RibbonImages.provision_for_voids_32x32_light));

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.AUTO_PROV_FOR_VOIDS, "Automatic", (int)ESTR.AUTO_PROV_FOR_VOIDS, "Automatic", getCmdType("Welvidor.BelviLix.CExtAutoPOV"));
                mdlBtnProvForVoids.addSubItem(new CRevRibbonButtonModel((int)ECMDS.PROV_FOR_VOIDS_AUTOMATIC_CMD, pushButtonData, RibbonImages.provision_for_voids_automatic_16_dark, RibbonImages.provision_for_voids_automatic_16_light, RibbonImages.provision_for_voids_automatic_32x32_dark, RibbonImages.provision_for_voids_automatic_32x32_light));

                // The separator is added after the Manual and Automatic entries, so it falls
                // between them and Edit Provision.
                mdlBtnProvForVoids.addSeparator();

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_EDIT_PROVISION_FOR_VOID, "Edit Provision", (int)ESTR.CMD_EDIT_PROVISION_FOR_VOID_DESC, "Modify provision parameters", getCmdType("Welvidor.BelviLix.CExtEditPOV"));
                mdlBtnProvForVoids.addSubItem(new CRevRibbonButtonModel((int)ECMDS.EDIT_VOIDS_CMD, pushButtonData, RibbonImages.edit_provisions_for_void_16x16_dark, RibbonImages.edit_provisions_for_void_16x16_light, RibbonImages.edit_provisions_for_void_32x32_dark, RibbonImages.edit_provisions_for_void_32x32_light));

                // The composite is added to the panel after its three sub-items and separator have
                // been attached.
                panelTemplate.addItem(mdlBtnProvForVoids);


                // Split Segments is a standalone button placed after the drop-down.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_SPLIT_SEGMENTS, "Split\nSegments", (int)ESTR.CMD_SPLIT_SEGMENTS, "Split Segments", getCmdType("Welvidor.BelviLix.CExtSplitSegments"));
                panelTemplate.addItem(new CRevRibbonButtonModel((int)ECMDS.SPLIT_SEGMENT_CMD, pushButtonData, RibbonImages.splitSegment16x16, RibbonImages.splitSegment32x32));

                GC.KeepAlive(this);
                return panelTemplate;
            }
        }

        /// <summary>
        /// Each read builds a new "Clash / Clearance" panel with three standalone buttons (Clash
        /// Settings, Clash Checking, Clearance Settings), followed by a Clearance Analysis
        /// drop-down with two entries.
        /// </summary>
        public CRevRibbonPanelTemplate clashPanelTemplate
        {
            get
            {
                CRevRibbonPanelTemplate panelTemplate = null;
                PushButtonData pushButtonData = null;
                CRevRibbonCompositeButtonModel mdlBtnClash = null;
                panelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr((int)ESTR.CLASH_PANEL_TITLE, "Clash / Clearance"));

                // These three buttons each pass the same ESTR id and the same English text for
                // both the label and the description.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CLASH_SETTINGS, "Clash\nSettings", (int)ESTR.CLASH_SETTINGS, "Clash\nSettings", getCmdType("Welvidor.BelviLix.CExtClashTool"));
                panelTemplate.addItem(new CRevRibbonButtonModel((int)ECMDS.CLASH_SETTINGS_CMD, pushButtonData, RibbonImages.collision_control_settings_16x16, RibbonImages.collision_control_settings_32x32));

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CLASH_CHECKING, "Clash\nChecking", (int)ESTR.CLASH_CHECKING, "Clash\nChecking", getCmdType("Welvidor.BelviLix.CExtClashReport"));
                panelTemplate.addItem(new CRevRibbonButtonModel((int)ECMDS.CLASH_CHECKING_CMD, pushButtonData, RibbonImages.collision_control_16x16, RibbonImages.collision_control_32x32));

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CLEARANCE_CHECK_SETTINGS, "Clearance\nSettings", (int)ESTR.CLEARANCE_CHECK_SETTINGS, "Clearance\nSettings", getCmdType("Welvidor.BelviLix.CExtClearanceAnalysisSettings"));
                panelTemplate.addItem(new CRevRibbonButtonModel((int)ECMDS.CLEARANCE_CHECK_SETTINGS_CMD, pushButtonData, RibbonImages.clearance_analysis_settings_16x16, RibbonImages.clearance_analysis_settings_32x32));

                // The Clearance Analysis drop-down belongs to Groups.CLEARANCE. Its composite uses
                // the two-image overload with the same region icons as its first sub-item.
                PulldownButtonData pullDownButtonData = null;
                pullDownButtonData = CommandUtils.CreatePullDownBtnData(Groups.CLEARANCE, (int)ESTR.CLEARANCE_CHECK, "Clearance\nAnalysis", (int)ESTR.CLEARANCE_CHECK, "Clearance\nAnalysis");
                mdlBtnClash = new CRevRibbonCompositeButtonModel((int)ESTR.CLEARANCE_CHECK, pullDownButtonData, RibbonImages.clearance_analysis_for_room_space_region_16x16, RibbonImages.clearance_analysis_for_room_space_region_32x32);

                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CLEARANCE_CHECK_ROOM_REGION, "Room, Space and Region", (int)ESTR.CLEARANCE_CHECK_ROOM_REGION, "Room, Space and Region", getCmdType("Welvidor.BelviLix.CExtClearanceAnalysisForRegions"));
                mdlBtnClash.addSubItem(new CRevRibbonButtonModel((int)ECMDS.CLEARANCE_ANALYSIS_REGIONS_CMD, pushButtonData, RibbonImages.clearance_analysis_for_room_space_region_16x16, RibbonImages.clearance_analysis_for_room_space_region_32x32));
                // The entry labelled "Intelligent" is bound by name to the
                // CExtClearanceAnalysisForGrids class and keyed by CLEARANCE_CHECK_GRID.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CLEARANCE_CHECK_GRID, "Intelligent", (int)ESTR.CLEARANCE_CHECK_GRID, "Intelligent", getCmdType("Welvidor.BelviLix.CExtClearanceAnalysisForGrids"));
                mdlBtnClash.addSubItem(new CRevRibbonButtonModel((int)ECMDS.CLEARANCE_ANALYSIS_GRIDS_CMD, pushButtonData, RibbonImages.clearance_analysis_for_grid_16x16, RibbonImages.clearance_analysis_for_grid_32x32));

                // The drop-down is added last, after all its entries are attached, so it sits to
                // the right of the three standalone buttons in addItem order.
                panelTemplate.addItem(mdlBtnClash);
                // Same KeepAlive call as in the other panel getters.
                GC.KeepAlive(this);
                return panelTemplate;
            }
        }

        /// <summary>
        /// Each read builds a new "Export / Import" panel. Items are added in this order: Clean-up
        /// &amp; Deliver button, Bill of Materials split button, IFC split button, BCF Manager
        /// button, Spread Sheet drop-down and Space Information split button. mdlBtnExport is
        /// reused for each composite and is passed to addItem before it is reassigned.
        /// </summary>
        public CRevRibbonPanelTemplate commonExportImportPanelTemplate
        {
            get
            {
                CRevRibbonPanelTemplate panelTemplate = null;
                PushButtonData pushButtonData = null;
                PulldownButtonData pullDownButtonData = null;
                CRevRibbonCompositeButtonModel mdlBtnExport = null;

                panelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr((int)ESTR.GROUP_EXPORT, "Export / Import"));

                // The label contains an ampersand and a line break, and the English description is
                // spread over three lines with \n.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_PROD_INFO_REMOVE, "Clean-up &\nDeliver", (int)ESTR.CMD_PROD_INFO_REMOVE_DESC, "Remove manufacture specific\ndata, sheets, views, links,\nlegends etc", getCmdType("Welvidor.BelviLix.CExtProductInfoRemoval"));
                panelTemplate.addItem(new CRevRibbonButtonModel((int)ECMDS.REMOVE_PROD_INFO_CMD, pushButtonData, RibbonImages.generic_export_16, RibbonImages.generic_export_32));

                // CreateSplitBtnData is used instead of CreatePullDownBtnData; its result fits a
                // PulldownButtonData variable because the Revit API's SplitButtonData derives from
                // PulldownButtonData. The label id here is the integer literal 46770, while the
                // description uses CMD_BILL_OF_MATERIAL.
                pullDownButtonData = CommandUtils.CreateSplitBtnData(Groups.BILLOF_MATERIAL, 46770, "Bill of Materials", (int)ESTR.CMD_BILL_OF_MATERIAL, "Bill of\nMaterials");
                mdlBtnExport = new CRevRibbonCompositeButtonModel((int)ESTR.CMD_BILL_OF_MATERIAL, pullDownButtonData, RibbonImages.billofmaterials16x16_dark, RibbonImages.billofmaterials16x16_light, RibbonImages.billofmaterials32x32_dark, RibbonImages.billofmaterials32x32_light);
                // The first sub-item swaps those ids: CMD_BILL_OF_MATERIAL for the label and the
                // literal 46770 for the description.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_BILL_OF_MATERIAL, "Bill of\nMaterials", 46770, "Bill of Materials", getCmdType("Welvidor.BelviLix.CExtBillOfMaterial"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.BILLOF_MATERIAL_CMD, pushButtonData, RibbonImages.billofmaterials16x16_dark, RibbonImages.billofmaterials16x16_light, RibbonImages.billofmaterials32x32_dark, RibbonImages.billofmaterials32x32_light));
                // Batch Export BoM passes the literal 46850 for both its label id and description
                // id.
                pushButtonData = CommandUtils.CreatePushBtnData(46850, "Batch Export BoM", 46850, "Batch Export BoM", getCmdType("Welvidor.BelviLix.CExtBillOfMaterialBatchExport"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.CMD_BILL_OF_MATERIAL_BATCH_EXPORT, pushButtonData, RibbonImages.batch_bill_of_material_16x16_dark, RibbonImages.batch_bill_of_material_16x16_light, RibbonImages.batch_bill_of_material32x32_dark, RibbonImages.batch_bill_of_material32x32_light));
                panelTemplate.addItem(mdlBtnExport);

                // The Bill of Materials composite has already been passed to addItem, so
                // reassigning mdlBtnExport here starts the IFC split button without losing it.
                pullDownButtonData = CommandUtils.CreateSplitBtnData(Groups.IFC_GROUP, (int)ESTR.IFC, "IFC", (int)ESTR.IFC, "IFC");
                // The IFC split button uses the two-image overload, while its four sub-items use
                // the dark/light four-image overload.
                mdlBtnExport = new CRevRibbonCompositeButtonModel((int)ESTR.IFC, pullDownButtonData, RibbonImages.ifc16x16, RibbonImages.ifc32x32);
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.EXPORT_TO_IFC, "Export to IFC", (int)ESTR.EXPORT_TO_IFC, "Export to IFC", getCmdType("Welvidor.BelviLix.CExtIfcExport"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.EXPORT_TO_IFC_CMD, pushButtonData, RibbonImages.ifcexport16x16_dark, RibbonImages.ifcexport16x16_light, RibbonImages.ifcexport32x32_dark, RibbonImages.ifcexport32x32_light));
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.IFC_OPTIONS, "Property Set Manager", (int)ESTR.IFC_OPTIONS, "Property Set Manager", getCmdType("Welvidor.BelviLix.CExtPropertySetManager"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.PROP_SET_MANAGER_CMD, pushButtonData, RibbonImages.ifcpropsetmanager16x16_dark, RibbonImages.ifcpropsetmanager16x16_light, RibbonImages.ifcpropsetmanager32x32_dark, RibbonImages.ifcpropsetmanager32x32_light));
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.BATCH_EXPORT_TO_IFC, "Batch Export to IFC", (int)ESTR.BATCH_EXPORT_TO_IFC, "Batch Export to IFC", getCmdType("Welvidor.BelviLix.CExtIfcBatchExport"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.BATCH_EXPORT_TO_IFC, pushButtonData, RibbonImages.batch_export_to_ifc_16x16_dark, RibbonImages.batch_export_to_ifc_16x16_light, RibbonImages.batch_export_to_ifc_32x32_dark, RibbonImages.batch_export_to_ifc_32x32_light));
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.SET_IFC_TYPE, "Set IFC Type", (int)ESTR.SET_IFC_TYPE, "Set IFC Type", getCmdType("Welvidor.BelviLix.CExtSetIfcTypeTool"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.SET_IFC_TYPE, pushButtonData, RibbonImages.set_ifc_object_type_16x16_dark, RibbonImages.set_ifc_object_type_16x16_light, RibbonImages.set_ifc_object_type_32x32_dark, RibbonImages.set_ifc_object_type_32x32_light));
                // The IFC entries are attached in the order Export, Property Set Manager, Batch
                // Export, Set IFC Type.
                panelTemplate.addItem(mdlBtnExport);


                // BCF Manager is a standalone button and, unlike its neighbours, takes a separate
                // BCF_MANAGER_DESC id for its description.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.BCF_MANAGER, "BCF\nManager", (int)ESTR.BCF_MANAGER_DESC,"BCF Manager", getCmdType("Welvidor.BelviLix.CExtBcfManager"));
                panelTemplate.addItem(new CRevRibbonButtonModel((int)ECMDS.BCF_MANAGER_CMD, pushButtonData, RibbonImages.bcf_16_dark, RibbonImages.bcf_16_light, RibbonImages.bcf_32_dark, RibbonImages.bcf_32_light));

                // Spread Sheet is a plain drop-down built with CreatePullDownBtnData, not a split
                // button, holding Export and Import entries.
                pullDownButtonData = CommandUtils.CreatePullDownBtnData(Groups.EXCELIFC, (int)ESTR.EXCEL, "Spread Sheet", (int)ESTR.EXCEL, "Spread Sheet");
                mdlBtnExport = new CRevRibbonCompositeButtonModel((int)ESTR.EXCEL, pullDownButtonData, RibbonImages.spreadsheet16x16_dark, RibbonImages.spreadsheet16x16_light, RibbonImages.spreadsheet32x32_dark, RibbonImages.spreadsheet32x32_light);
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.EXPORT_TO_EXCEL, "Export to Spreadsheet", (int)ESTR.EXPORT_TO_EXCEL, "Export to Spreadsheet", getCmdType("Welvidor.BelviLix.CExtExcelExport"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.EXPORT_TO_EXCEL_CMD, pushButtonData, RibbonImages.spreadsheet_export_16x16_dark, RibbonImages.spreadsheet_export_16x16_light, RibbonImages.spreadsheet_export_32x32_dark, RibbonImages.spreadsheet_export_32x32_light));
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.IMPORT_FROM_EXCEL, "Import from Spreadsheet", (int)ESTR.IMPORT_FROM_EXCEL, "Import from Spreadsheet", getCmdType("Welvidor.BelviLix.CExtExcelImport"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.IMPORT_FROM_EXCEL_CMD, pushButtonData, RibbonImages.spreadsheet_import_16x16_dark, RibbonImages.spreadsheet_import_16x16_light, RibbonImages.spreadsheet_import_32x32_dark, RibbonImages.spreadsheet_import_32x32_light));
                panelTemplate.addItem(mdlBtnExport);

                // Space Information is a split button with three IDA ICE entries, a separator, and
                // then three import entries.
                pullDownButtonData = CommandUtils.CreateSplitBtnData(Groups.SPACEIFORMATION_GROUP, (int)ESTR.SPACE_INFORMATION, "Space Information", (int)ESTR.SPACE_INFORMATION, "Space Information");                
                mdlBtnExport = new CRevRibbonCompositeButtonModel((int)ESTR.SPACE_INFORMATION, pullDownButtonData, RibbonImages.spaceinformation16x16, RibbonImages.spaceinformation32x32);
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_SPACE_PARAMETER_UPDATE, "Import from IDA-ICE", (int)ESTR.CMD_SPACE_PARAMETER_UPDATE_DESC, "Building Performance Simulation Update", getCmdType("Welvidor.BelviLix.CExtSpaceParameterUpdate"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.CMD_SPACE_PARAMETER_UPDATE, pushButtonData, RibbonImages.spaceParameterUpdate16x16, RibbonImages.spaceParameterUpdate32x32));
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_SPACE_VIEW_IDA, "IDA ICE Properties", (int)ESTR.CMD_SPACE_VIEW_IDA_DESC, "Show space properties with IDA ICE", getCmdType("Welvidor.BelviLix.CExtSpaceIdaView"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.CMD_SPACE_VIEW_IDA, pushButtonData, RibbonImages.spaceIdaView16x16, RibbonImages.spaceIdaView32x32));
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_SPACE_VIEW_IDA_SETTINGS, "IDA ICE Settings", (int)ESTR.CMD_SPACE_VIEW_IDA_SETTINGS_DESC, "Edit IDA ICE Viewer Settings", getCmdType("Welvidor.BelviLix.CExtSpaceIdaViewSettings"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.CMD_SPACE_VIEW_IDA_SETTINGS, pushButtonData, RibbonImages.spaceIdaViewSettings16x16, RibbonImages.spaceIdaViewSettings32x32));
                // The separator divides the IDA ICE entries from the Riuska, IESVE and Design
                // Builder imports that follow.
                mdlBtnExport.addSeparator();
                // The three imports after the separator share the English description "Building
                // Performance Simulation Update" and the spaceParameterUpdate icons. They differ
                // only in their ids and command classes.
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_SPACE_PARAMETER_UPDATE_RIUSKA, "Import from Riuska", (int)ESTR.CMD_SPACE_PARAMETER_UPDATE_RIUSKA_DESC, "Building Performance Simulation Update", getCmdType("Welvidor.BelviLix.CExtSpaceParameterUpdateRiuska"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.CMD_SPACE_PARAMETER_UPDATE_RIUSKA, pushButtonData, RibbonImages.spaceParameterUpdate16x16, RibbonImages.spaceParameterUpdate32x32));
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_SPACE_PARAMETER_UPDATE_IESVE, "Import from IESVE", (int)ESTR.CMD_SPACE_PARAMETER_UPDATE_IESVE_DESC, "Building Performance Simulation Update", getCmdType("Welvidor.BelviLix.CExtSpaceParameterUpdateIESVE"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.CMD_SPACE_PARAMETER_UPDATE_IESVE, pushButtonData, RibbonImages.spaceParameterUpdate16x16, RibbonImages.spaceParameterUpdate32x32));
                pushButtonData = CommandUtils.CreatePushBtnData((int)ESTR.CMD_SPACE_PARAMETER_UPDATE_DB, "Import from Design Builder", (int)ESTR.CMD_SPACE_PARAMETER_UPDATE_DB_DESC, "Building Performance Simulation Update", getCmdType("Welvidor.BelviLix.CExtSpaceParameterUpdateDB"));
                mdlBtnExport.addSubItem(new CRevRibbonButtonModel((int)ECMDS.CMD_SPACE_PARAMETER_UPDATE_DB, pushButtonData, RibbonImages.spaceParameterUpdate16x16, RibbonImages.spaceParameterUpdate32x32));
                // Space Information is the last item added to this panel.
                panelTemplate.addItem(mdlBtnExport);

                // Same KeepAlive call as in the other panel getters, placed just before the
                // template is returned.
                GC.KeepAlive(this);
                return panelTemplate;
            }

        }
    }
}
