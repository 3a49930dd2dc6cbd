/*
 * Builds two ribbon panel templates for CRevBelviLixRibbonPanelTemplateFactory, titled Tools and
 * General Tools, by describing every button in code. Each getter creates a new template. For every
 * command it makes Revit button data through CommandUtils, wraps that data in a
 * CRevRibbonButtonModel with its icons, and adds the model to the template. Grouped commands are
 * first attached as sub-items of a CRevRibbonCompositeButtonModel built from pulldown or split
 * button data. The general panel also reads m_dalneNexConnectAssemblyFound and
 * m_dalneNexConnectAssemblyLocation, so those fields must be set before that getter is read.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.UI;
    using Welvidor.BelviLix.Command;
    using global::QuateZo;

    public partial class CRevBelviLixRibbonPanelTemplateFactory
    {
        /// <summary>
        /// Builds the Tools panel from scratch on every read, so each read returns a new template
        /// with new models, and changes made to one result do not carry over to the next.
        /// </summary>
        public CRevRibbonPanelTemplate commonToolsPanelTemplate
        {
            get
            {
                // data holds the current push button description and data2 the current group
                // description; model holds the group being filled. All three are reused for every
                // entry, so each value must be passed into a model before the next assignment
                // replaces it.
                PushButtonData data;
                CRevRibbonCompositeButtonModel model = null;
                CRevRibbonPanelTemplate template = null;
                PulldownButtonData data2 = null;
                model = null;
                data = null;
                // The panel title comes from CRevString.localStr, given a numeric id and the
                // English text.
                template = new CRevRibbonPanelTemplate(CRevString.localStr(0x5368, "Tools"));
                // First group: a pulldown registered under CommandGroupId.GroupManageForRvtRoute.
                // The pulldown uses id 11001 and the same caption and tooltip as its first
                // sub-item, which is created two lines below with that same id.
                data2 = CommandUtils.CreatePullDownBtnData(CommandGroupId.GroupManageForRvtRoute, 11001, "Running\nIndex", 0x2B0A, "Running Index");
                // The six-argument form takes the id, the group data, then four images in the
                // order 16 dark, 16 light, 32 dark, 32 light; the three-argument form used for
                // other groups takes just a 16 and a 32 image.
                model = new CRevRibbonCompositeButtonModel(11001, data2, RibbonImages.runningindex16x16_dark, RibbonImages.runningindex16x16_light, RibbonImages.runningindex32x32_dark, RibbonImages.runningindex32x32_light);
                // getCmdType receives the command class by its full name as a string, so renaming
                // or moving such a class also needs this string changed; the compiler will not
                // flag a mismatch. A \n in a caption splits the button text over two lines, e.g.
                // Running and Index.
                data = CommandUtils.CreatePushBtnData(11001, "Running\nIndex", 0x2B0A, "Running Index", getCmdType("Welvidor.BelviLix.CExtInstallRunningIndex"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.RunningIndexInsert, data, RibbonImages.running_index_add_16_dark, RibbonImages.running_index_add_16_light, RibbonImages.running_index_add_32_dark, RibbonImages.running_index_add_32_light));
                data = CommandUtils.CreatePushBtnData(11086, "Remove\nRunning Index", 0x2B50, "Remove Running Index", getCmdType("Welvidor.BelviLix.CExtRemoveRunningIndex"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.RunningIndexRemove, data, RibbonImages.running_index_remove_16_dark, RibbonImages.running_index_remove_16_light, RibbonImages.running_index_remove_32_dark, RibbonImages.running_index_remove_32_light));
                data = CommandUtils.CreatePushBtnData(11090, "Show\nRunning Index", 0x2B54, "Show Running Index", getCmdType("Welvidor.BelviLix.CExtShowRunningIndex"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.RunningIndexShow, data, RibbonImages.runningindex16x16_dark, RibbonImages.runningindex16x16_light, RibbonImages.runningindex32x32_dark, RibbonImages.runningindex32x32_light));
                data = CommandUtils.CreatePushBtnData(11094, "Hide\nRunning Index", 0x2B58, "Hide Running Index", getCmdType("Welvidor.BelviLix.CExtHideRunningIndex"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.RunningIndexHide, data, RibbonImages.running_index_hide_16_dark, RibbonImages.running_index_hide_16_light, RibbonImages.running_index_hide_32_dark, RibbonImages.running_index_hide_32_light));
                data = CommandUtils.CreatePushBtnData(11098, "Manage\nRunning Indexes", 0x2B5C, "Manage Running Indexes", getCmdType("Welvidor.BelviLix.CExtManageRunningIndex"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.RunningIndexManage, data, RibbonImages.running_index_edit_16_dark, RibbonImages.running_index_edit_16_light, RibbonImages.running_index_edit_32_dark, RibbonImages.running_index_edit_32_light));
                // Sixth and last sub-item of the running index group, after insert, remove, show,
                // hide and manage.
                data = CommandUtils.CreatePushBtnData(11132, "Predefined\nIndex Area", 0x2B7E, "Predefined Index Area", getCmdType("Welvidor.BelviLix.CExtInstallRunningIndexGuide"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.InstallRunningIndexGuide, data, RibbonImages.running_index_order_16x16_dark, RibbonImages.running_index_order_16x16_light, RibbonImages.running_index_order_32x32_dark, RibbonImages.running_index_order_32x32_light));
                // The group is handed to the template once all six sub-items are attached, and
                // before model is reassigned to the next group.
                template.addItem(model);
                // Merge parameters group. Its id 34002 is also the id of its second sub-item,
                // Merge Parameters, while Parameter Configurations comes first with 34006.
                data2 = CommandUtils.CreatePullDownBtnData(CommandGroupId.GroupMergeParam, 34002, "Merge\nParameters", 0x84D4, "Merge Parameters");
                model = new CRevRibbonCompositeButtonModel(34002, data2, RibbonImages.merge_parameters_16, RibbonImages.merge_parameters_32);
                data = CommandUtils.CreatePushBtnData(34006, "Parameter\nConfigurations", 0x84D8, "Parameter Configurations", getCmdType("Welvidor.BelviLix.CExtMergeParameterConfig"));
                // Sub-items here pass literal ids 1140 and 1141 as the first argument, where other
                // entries pass CommandId members; both go into the same parameter.
                model.addSubItem(new CRevRibbonButtonModel(1140, data, RibbonImages.parameter_configurations_16, RibbonImages.parameter_configurations_32));
                data = CommandUtils.CreatePushBtnData(34002, "Merge\nParameters", 0x84D4, "Merge Parameters", getCmdType("Welvidor.BelviLix.CExtMergeParameters"));
                model.addSubItem(new CRevRibbonButtonModel(1141, data, RibbonImages.merge_parameters_16, RibbonImages.merge_parameters_32));
                template.addItem(model);
                // Standalone button added straight to the template rather than to a group, so it
                // stands beside the groups instead of inside a dropdown.
                data = CommandUtils.CreatePushBtnData(21386, "Update\nparameters", 0x538C, "Update\nparameters", getCmdType("Welvidor.BelviLix.CExtUpdateParameters"));
                template.addItem(new CRevRibbonButtonModel(1138, data, RibbonImages.updateParams16x16_dark, RibbonImages.updateParams16x16_light, RibbonImages.updateParams32x32_dark, RibbonImages.updateParams32x32_light));
                // Nodes group with three sub-items: show, hide and reset node numbers. The
                // pulldown reuses the show icons, so the group and its first entry look the same.
                data2 = CommandUtils.CreatePullDownBtnData(CommandGroupId.GroupNodes, 21448, "Nodes", 0x53C9, "Nodes");
                model = new CRevRibbonCompositeButtonModel(21448, data2, RibbonImages.node_numbers_show_16_dark, RibbonImages.node_numbers_show_16_light, RibbonImages.node_numbers_show_32_dark, RibbonImages.node_numbers_show_32_light);
                data = CommandUtils.CreatePushBtnData(21440, "Show Node Numbers", 0x53C2, "Show node numbers", getCmdType("Welvidor.BelviLix.CExtShowNodeNumber"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.ShowNodeNumbers, data, RibbonImages.node_numbers_show_16_dark, RibbonImages.node_numbers_show_16_light, RibbonImages.node_numbers_show_32_dark, RibbonImages.node_numbers_show_32_light));
                data = CommandUtils.CreatePushBtnData(21444, "Hide Node Numbers", 0x53C6, "Hide node numbers", getCmdType("Welvidor.BelviLix.CExtHideNodeNumber"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.HideNodeNumbers, data, RibbonImages.node_numbers_remove_16_dark, RibbonImages.node_numbers_remove_16_light, RibbonImages.node_numbers_remove_32_dark, RibbonImages.node_numbers_remove_32_light));
                data = CommandUtils.CreatePushBtnData(21404, "Reset Node Numbers", 0x539E, "Reset node number parameter.", getCmdType("Welvidor.BelviLix.CExtResetNodeNumber"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.ResetNodeNumbers, data, RibbonImages.sprinkler_reset_node_nos_16_dark, RibbonImages.sprinkler_reset_node_nos_16_light, RibbonImages.sprinkler_reset_node_nos_32_dark, RibbonImages.sprinkler_reset_node_nos_32_light));
                template.addItem(model);
                // Operation area group with a show and a hide entry; like Nodes, the pulldown
                // borrows the icons of its first sub-item.
                data2 = CommandUtils.CreatePullDownBtnData(CommandGroupId.GroupOperationArea, 40292, "Operation Area", 0x9D64, "Operation Area");
                model = new CRevRibbonCompositeButtonModel(40292, data2, RibbonImages.show_operation_area_16x16_dark, RibbonImages.show_operation_area_16x16_light, RibbonImages.show_operation_area_32x32_dark, RibbonImages.show_operation_area_32x32_light);
                data = CommandUtils.CreatePushBtnData(40294, "Show Operation Area", 0x9D66, "Show Operation Area", getCmdType("Welvidor.BelviLix.CExtShowOperationArea"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.ShowOperationAreas, data, RibbonImages.show_operation_area_16x16_dark, RibbonImages.show_operation_area_16x16_light, RibbonImages.show_operation_area_32x32_dark, RibbonImages.show_operation_area_32x32_light));
                data = CommandUtils.CreatePushBtnData(40296, "Hide Operation Area", 0x9D68, "Hide Operation Area", getCmdType("Welvidor.BelviLix.CExtHideOperationArea"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.HideOperationAreas, data, RibbonImages.hide_operation_area_16x16_dark, RibbonImages.hide_operation_area_16x16_light, RibbonImages.hide_operation_area_32x32_dark, RibbonImages.hide_operation_area_32x32_light));
                template.addItem(model);
                // Two standalone buttons, Selection Area and LOD Selection, close the first
                // section of the panel.
                data = CommandUtils.CreatePushBtnData(73000, "Selection Area", 0x11D28, "Selection Area", getCmdType("Welvidor.BelviLix.CExtSelectionArea"));
                template.addItem(new CRevRibbonButtonModel(CommandId.SelectionArea, data, RibbonImages.selection_area_16x16, RibbonImages.selection_area_32x32));
                data = CommandUtils.CreatePushBtnData(70710, "LOD Selection", 0x11436, "LOD Selection", getCmdType("Welvidor.BelviLix.CExtLodSelection"));
                template.addItem(new CRevRibbonButtonModel(1179, data, RibbonImages.a_level_of_detail_16x16_dark, RibbonImages.a_level_of_detail_16x16_light, RibbonImages.a_level_of_detail_32x32_dark, RibbonImages.a_level_of_detail_32x32_light));
                // The separator falls between LOD Selection and Find and Replace. Items added
                // before it and after it form the two sides of the split.
                template.addSeparator();
                // Second section: three standalone buttons (find and replace, tag tool, legend
                // tool) come before the symbol group.
                data = CommandUtils.CreatePushBtnData(21436, "Find and Replace", 0x53BE, "Find and Replace", getCmdType("Welvidor.BelviLix.CExtFindAndReplace"));
                template.addItem(new CRevRibbonButtonModel(CommandId.FindAndReplace, data, RibbonImages.find_replace_16, RibbonImages.find_replace_32));
                data = CommandUtils.CreatePushBtnData(21374, "Tag\nTool", 0x5380, "Tag Tool", getCmdType("Welvidor.BelviLix.CExtTagTool"));
                template.addItem(new CRevRibbonButtonModel(CommandId.TagTool, data, RibbonImages.tagtool16x16_dark, RibbonImages.tagtool16x16_light, RibbonImages.tagtool32x32_dark, RibbonImages.tagtool32x32_light));
                data = CommandUtils.CreatePushBtnData(21428, "Legend\nTool", 0x53B4, "Legend Tool", getCmdType("Welvidor.BelviLix.CExtLegendTool"));
                template.addItem(new CRevRibbonButtonModel(CommandId.LegendTool, data, RibbonImages.legend16x16, RibbonImages.legend32x32));
                // Symbol group under CommandGroupId.GroupConvert with three sub-items: create a
                // user symbol, convert a symbol file, and manage the symbol database.
                data2 = CommandUtils.CreatePullDownBtnData(CommandGroupId.GroupConvert, 21467, "Symbol\nManagement", 0x53DD, "Symbol Management");
                model = new CRevRibbonCompositeButtonModel(21467, data2, RibbonImages.symbolConversion16x16_dark, RibbonImages.symbolConversion16x16_light, RibbonImages.symbolConversion32x32_dark, RibbonImages.symbolConversion32x32_light);
                // The first sub-item uses caption Symbol\nUserConverter but tooltip Create User
                // Symbol; the two strings are separate arguments and need not match.
                data = CommandUtils.CreatePushBtnData(60110, "Symbol\nUserConverter", 0xEAD0, "Create User Symbol", getCmdType("Welvidor.BelviLix.CExtCreateUserSymbol"));
                model.addSubItem(new CRevRibbonButtonModel(1142, data, RibbonImages.symbolCreate16x16_dark, RibbonImages.symbolCreate16x16_light, RibbonImages.symbolCreate32x32_dark, RibbonImages.symbolCreate32x32_light));
                data = CommandUtils.CreatePushBtnData(21466, "Symbol\nConverter", 0x53DC, "MCS Symbol File Conversion", getCmdType("Welvidor.BelviLix.CExtMcsConverter"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.SymbolConv, data, RibbonImages.symbolConversion16x16_dark, RibbonImages.symbolConversion16x16_light, RibbonImages.symbolConversion32x32_dark, RibbonImages.symbolConversion32x32_light));
                data = CommandUtils.CreatePushBtnData(21478, "Manage Symbols", 0x53E8, "Manage symbol database", getCmdType("Welvidor.BelviLix.CExtManageUserSymbol"));
                model.addSubItem(new CRevRibbonButtonModel(CommandId.ManageSymbols, data, RibbonImages.symbolModify16x16_dark, RibbonImages.symbolModify16x16_light, RibbonImages.symbolModify32x32_dark, RibbonImages.symbolModify32x32_light));
                template.addItem(model);
                // Split button data instead of pulldown data. It can be stored in data2 because in
                // the Revit API SplitButtonData derives from PulldownButtonData. Set Descriptions
                // is attached first and Manage Description File second.
                data2 = CommandUtils.CreateSplitBtnData(CommandGroupId.GroupDescSet, 21408, "Description Tool", 0x53A0, "Description Tool");
                model = new CRevRibbonCompositeButtonModel(21408, data2, RibbonImages.description_set_16_dark, RibbonImages.description_set_16_light, RibbonImages.description_set_32_dark, RibbonImages.description_set_32_light);
                data = CommandUtils.CreatePushBtnData(21412, "Set Descriptions", 0x53A4, "Set Descriptions", getCmdType("Welvidor.BelviLix.CExtDescriptionTool"));
                model.addSubItem(new CRevRibbonButtonModel(1173, data, RibbonImages.description_set_16_dark, RibbonImages.description_set_16_light, RibbonImages.description_set_32_dark, RibbonImages.description_set_32_light));
                data = CommandUtils.CreatePushBtnData(21410, "Manage Description File", 0x53A2, "Manage Description File", getCmdType("Welvidor.BelviLix.CExtDescriptionManager"));
                model.addSubItem(new CRevRibbonButtonModel(1174, data, RibbonImages.description_manager_16, RibbonImages.description_manager_32));
                template.addItem(model);
                // The last three standalone buttons follow: batch manager, sheet manager and view
                // manager.
                data = CommandUtils.CreatePushBtnData(45502, "Batch manager", 0xB1BE, "Batch manager", getCmdType("Welvidor.BelviLix.CExtBatchManager"));
                template.addItem(new CRevRibbonButtonModel(1064, data, RibbonImages.timed_process_16x16, RibbonImages.timed_process_32x32));
                data = CommandUtils.CreatePushBtnData(21420, "Sheet\nManager", 0x53AC, "Sheet Manager", getCmdType("Welvidor.BelviLix.CExtSheetManager"));
                template.addItem(new CRevRibbonButtonModel(CommandId.SheetManager, data, RibbonImages.storey_sheets_16, RibbonImages.storey_sheets_32));
                data = CommandUtils.CreatePushBtnData(74644, "View\nManager", 0x12394, "View Manager", getCmdType("Welvidor.BelviLix.CExtViewManager"));
                template.addItem(new CRevRibbonButtonModel(1180, data, RibbonImages.view_manager_16x16, RibbonImages.view_manager_32x32));
                // GC.KeepAlive keeps this factory instance reachable up to this point of the
                // getter.
                System.GC.KeepAlive(this);
                return template;
            }
        }

        /// <summary>
        /// Builds the General Tools panel from scratch on every read. Its content depends on
        /// m_dalneNexConnectAssemblyFound, so reading it before and after that flag changes gives
        /// panels with different buttons.
        /// </summary>
        public CRevRibbonPanelTemplate generalPanelTemplate
        {
            get
            {
                // Same reuse rules as the Tools panel: data, data2 and model are overwritten entry
                // by entry, so each must be consumed before reassignment.
                PushButtonData data;
                CRevRibbonPanelTemplate template = null;
                data = null;
                CRevRibbonCompositeButtonModel model;
                PulldownButtonData data2 = null;
                model = null;
                template = new CRevRibbonPanelTemplate(CRevString.localStr(0x5368, "General Tools"));
                // Modify Dataset is added unconditionally as the first item of the panel.
                data = CommandUtils.CreatePushBtnData(21020, "Modify\nDataset", 0x521E, "Modify BelviLix Dataset settings", getCmdType("Welvidor.BelviLix.CExtModifyDataset"));
                template.addItem(new CRevRibbonButtonModel(CommandId.ModifyDataset, data, RibbonImages.modifydataset16x16, RibbonImages.modifydataset32x32));
                // The search button exists only when the flag is true; otherwise the panel goes
                // straight from Modify Dataset to Properties, and nothing else here depends on the
                // flag.
                if (m_dalneNexConnectAssemblyFound == true)
                {
                    // This overload receives an assembly path, a class name string and a CommandId
                    // instead of a type from getCmdType. So the command is named by
                    // m_dalneNexConnectAssemblyLocation plus the class name, and the location must
                    // hold a usable path whenever the flag is true.
                    data = CommandUtils.CreatePushBtnData(21036, "Search Products",
                    0x522E, "Search for products", m_dalneNexConnectAssemblyLocation, "DalneNex.Connect.Revit.Welvidor.Search", CommandId.CmdIDSearchProducts);
                    template.addItem(new CRevRibbonButtonModel(1031, data, RibbonImages.Search_16x16, RibbonImages.Search_32x32));
                }
                // Properties split group. The group uses id 21354, while its two sub-items use
                // 21359 and 21361, so no sub-item shares the group id here.
                data2 = CommandUtils.CreateSplitBtnData(CommandGroupId.GroupProductProperties, 21354, "Properties", 0x536C, "Show product properties");
                model = new CRevRibbonCompositeButtonModel(21354, data2, RibbonImages.productproperties16x16_dark, RibbonImages.productproperties16x16_light, RibbonImages.productproperties32x32_dark, RibbonImages.productproperties32x32_light);
                // The first sub-item repeats the group caption, tooltip and icons.
                data = CommandUtils.CreatePushBtnData(21359, "Properties", 0x536C, "Show product properties", getCmdType("Welvidor.BelviLix.CExtShowProductProperties"));
                model.addSubItem(new CRevRibbonButtonModel(1026, data, RibbonImages.productproperties16x16_dark, RibbonImages.productproperties16x16_light, RibbonImages.productproperties32x32_dark, RibbonImages.productproperties32x32_light));
                // The second sub-item runs CExtShowCloudProperties and reuses the Search icons,
                // the same images as the conditional search button above.
                data = CommandUtils.CreatePushBtnData(21361, "Linked\nProperties", 0x5373, "Show linked properties", getCmdType("Welvidor.BelviLix.CExtShowCloudProperties"));
                model.addSubItem(new CRevRibbonButtonModel(1265, data, RibbonImages.Search_16x16, RibbonImages.Search_32x32));
                // The group is added after both sub-items are attached and before the standalone
                // buttons that follow.
                template.addItem(model);
                // The remaining four standalone buttons follow in order: change properties,
                // selection filter, create similar, and 3D section box.
                data = CommandUtils.CreatePushBtnData(21358, "Change Properties", 0x5370, "Change Properties", getCmdType("Welvidor.BelviLix.CExtChangeProperty"));
                template.addItem(new CRevRibbonButtonModel(1027, data, RibbonImages.setcircuitproperties16x16_dark, RibbonImages.setcircuitproperties16x16_light, RibbonImages.setcircuitproperties32x32_dark, RibbonImages.setcircuitproperties32x32_light));
                data = CommandUtils.CreatePushBtnData(21366, "Selection Filter", 0x5378, "Selection Filter", getCmdType("Welvidor.BelviLix.CExtGenericSelectionFilter"));
                template.addItem(new CRevRibbonButtonModel(1028, data, RibbonImages.selectionfilter16x16, RibbonImages.selectionfilter32x32));
                // The command type name here sits in the Install sub-namespace, unlike the other
                // names in this file, and must stay in step with that class's location.
                data = CommandUtils.CreatePushBtnData(21353, "Create Similar", 0x5369, "Create Similar", getCmdType("Welvidor.BelviLix.Install.CExtCreateSimilar"));
                template.addItem(new CRevRibbonButtonModel(CommandId.CreateSimilar, data, RibbonImages.create_similar_16x16_dark, RibbonImages.create_similar_16x16_light, RibbonImages.create_similar_32x32_dark, RibbonImages.create_similar_32x32_light));
                data = CommandUtils.CreatePushBtnData(21430, "3D Section Box", 0x53B6, "3D Section Box", getCmdType("Welvidor.BelviLix.CExt3DSectionBox"));
                template.addItem(new CRevRibbonButtonModel(CommandId.ThreeDBox, data, RibbonImages._3dSectionBox16x16, RibbonImages._3dSectionBox32x32));
                // Same as the Tools getter: GC.KeepAlive keeps the factory instance reachable
                // until the template is returned.
                System.GC.KeepAlive(this);
                return template;
            }
        }
    }
}
