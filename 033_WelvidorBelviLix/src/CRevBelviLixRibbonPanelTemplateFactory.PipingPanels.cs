/*
 * Builds two Revit ribbon panel templates for piping work and exposes them as read-only properties
 * on the partial factory class. Each getter creates a new CRevRibbonPanelTemplate and then repeats
 * one pattern. CommandUtils makes the Revit button data from a label id and text, a tooltip id and
 * text, and a command type that getCmdType resolves from a fully qualified class name string. A
 * CRevRibbonButtonModel wraps that data with a PayloadButtonID and its icons, and the model goes
 * onto the panel, into a composite pulldown or split group, or into a stacked group. The local
 * variables for button data and composites are reused throughout, so each composite must be added
 * to the panel before its variable is reassigned.
 */
using System;
using Autodesk.Revit.UI;
using QuateZo;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    public partial class CRevBelviLixRibbonPanelTemplateFactory
    {

        /// <summary>
        /// The larger of the two panels: twelve panel items and two panel-level separators,
        /// covering drawing, pipe series, product install, calculation controls, calculations,
        /// connection wizards and fittings. Every button data and model is constructed inside the
        /// getter and nothing is stored in a field, so each read returns a separate template tree
        /// built from scratch.
        /// </summary>
        public CRevRibbonPanelTemplate pipingPanelTemplate
        {
            // The getter runs straight through with no branching or exception handling. An
            // exception thrown by any CommandUtils, getCmdType or model call leaves the property
            // without a result, and no partially built panel is returned.
            get
            {
                // These are scratch references reused for every entry: pBtnData holds the current
                // push button's data, pPullDownBtnData holds the current group header data,
                // pBtnComposite holds the group being filled, and pRetPanel is the result that the
                // getter returns.
                PushButtonData            pBtnData        = null;
                CRevRibbonCompositeButtonModel     pBtnComposite   = null;
                CRevRibbonPanelTemplate        pRetPanel       = null;
                PulldownButtonData          pPullDownBtnData = null;
            
                pBtnComposite   = null;
                pBtnData        = null;

                // The panel title comes from CRevString.localStr with the piping tools string id
                // paired with English text. Every label and tooltip below uses the same
                // id-plus-English-text pairing, so wording changes need both the string resource
                // and the literal.
                pRetPanel = new CRevRibbonPanelTemplate(CRevString.localStr((int)CRevString.EStringId.EStrId_PipingToolsBranchText, "Piping Tools"));
                
                // A split group starts here; the later series and calculation groups use
                // CreatePullDownBtnData instead. Revit's SplitButtonData derives from
                // PulldownButtonData, which is why both kinds can go into the same variable. The
                // label and tooltip repeat the Pipe strings given to the first subitem below.
                pPullDownBtnData = CommandUtils.CreateSplitBtnData(
                                        Command.CommandGroupId.PayloadButtonBranch_DrawPipe,
                                        (int)CRevString.EStringId.EStrId_PipeText, "Pipe",
                                        (int)CRevString.EStringId.EStrId_PipeToolTip, "Draw pipe network");

                // The composite takes its own label string id, the header data and the pipe icons
                // at 16 and 32 pixels. Subitems are appended to it by addSubItem until it is
                // handed to the panel.
                pBtnComposite = new CRevRibbonCompositeButtonModel(
                                        (int)CRevString.EStringId.EStrId_PipeText,
                                        pPullDownBtnData,
                                        RibbonImages.pipe_16x16, RibbonImages.pipe_32x32);

                // Pipework - Pipes
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PipeText, "Pipe",
                                (int)CRevString.EStringId.EStrId_PipeToolTip, "Draw pipe network",
                                getCmdType("Welvidor.BelviLix.CExtPipeDrawing"));
                // First subitem of the Pipe split group. It uses the same label id, tooltip id and
                // icons as the group header, so the header and this entry show the same text and
                // images.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_DrawPipe_Draw,
                                                                   pBtnData,
                                                                   RibbonImages.pipe_16x16, RibbonImages.pipe_32x32));

                // Pipework - 3D
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_3DPipeText, "3D Pipe",
                                (int)CRevString.EStringId.EStrId_3DPipeText, "3D Pipe",
                                 getCmdType("Welvidor.BelviLix.CExtPipeRoutingTool"));
                // The 3D pipe entry passes EStrId_3DPipeText for both the label and the tooltip,
                // so its tooltip shows its label text. The routing pipe icons set it apart from
                // the plain Pipe entry.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_RouteDrawing,
                                                                   pBtnData,
                                                                   RibbonImages.routing_pipe_16x16, RibbonImages.routing_pipe_32x32));

                // Pipework - Options
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PipeOptionsText, "Options",
                                (int)CRevString.EStringId.EStrId_PipeOptionsToolTip, "Draw pipe network with options dialog",
                                getCmdType("Welvidor.BelviLix.CExtPipeDrawingOptions"));
                // The Options entry binds the CExtPipeDrawingOptions command type under
                // PipeBranch_DrawPipeOptions and uses the pipe settings icons at both sizes.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_DrawPipeOptions,
                                                                   pBtnData,
                                                                   RibbonImages.pipe_settings_16x16, RibbonImages.pipe_settings_32x32));

                // Pipework - Add Bend Symbols
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_AddBendOnText, "Add Bend Symbols",
                                (int)CRevString.EStringId.EStrId_AddBendOnToolTip, "Add Bend Symbols",
                                 getCmdType("Welvidor.BelviLix.CExtAddBendSymbols"));
                // The add and remove bend symbol entries form a pair, each with its own command
                // type and icons. For both, the English label and tooltip texts are identical.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_AddBendSymbols,
                                                                   pBtnData,
                                                                   RibbonImages.add_bend_symbols_16x16, RibbonImages.add_bend_symbols_32x32));

                // Pipework - Remove Bend Symbols
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_RemoveBendOffText, "Remove Bend Symbols",
                                (int)CRevString.EStringId.EStrId_RemoveBendOffToolTip, "Remove Bend Symbols",
                                    getCmdType("Welvidor.BelviLix.CExtRemoveBendSymbols"));
                // This is the last of five subitems in the Pipe split group. The addSubItem calls
                // run in this order: draw, 3D, options, add bend symbols, remove bend symbols.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_RemoveBendSymbols,
                                                                   pBtnData,
                                                                   RibbonImages.remove_bend_symbols_16x16, RibbonImages.remove_bend_symbols_32x32));

                // The Pipe group goes onto the panel here, before pBtnComposite is reassigned for
                // the series group. If this call moved below that reassignment, the Pipe group
                // would never reach the panel and the series group would be added twice.
                pRetPanel.addItem(pBtnComposite);

                // A plain pulldown for pipe series, keyed by
                // CommandGroupId.PayloadButtonBranch_PipeSeries. Its tooltip uses the Create Pipe
                // Series text id, the same id that serves as the label of the first subitem.
                pPullDownBtnData = CommandUtils.CreatePullDownBtnData(
                                        Command.CommandGroupId.PayloadButtonBranch_PipeSeries,
                                        (int)CRevString.EStringId.EStrId_GeneratePipeSeriesHeaderText, "Pipe Series",
                                        (int)CRevString.EStringId.EStrId_CreatePipeSeriesText, "Create Pipe Series");
                // The composite takes the series header text id and the pipe series icons. The
                // three entries below are its subitems.
                pBtnComposite = new CRevRibbonCompositeButtonModel(
                                        (int)CRevString.EStringId.EStrId_GeneratePipeSeriesHeaderText,
                                        pPullDownBtnData,
                                        RibbonImages.pipe_series_16x16, RibbonImages.pipe_series_32x32);

                // Pipework - Pipe Series - Water
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_CreatePipeSeriesText, "Create Pipe Series",
                                (int)CRevString.EStringId.EStrId_CreatePipeSeriesToolTip, "Create pipe series to project",
                                getCmdType("Welvidor.BelviLix.CExtCreatePipeSeries"));
                // The water series entry binds CExtCreatePipeSeries and shows the water pipe
                // icons.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_CreatePipeSeries,
                                                                   pBtnData,
                                                                   RibbonImages.pipeWater16x16, RibbonImages.pipeWater32x32));

                // Pipework - Pipe Series - Sewage
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_CreateSewerSeriesText, "Create Sewer Series",
                                (int)CRevString.EStringId.EStrId_CreateSewerSeriesToolTip, "Create sewer series to project",
                                getCmdType("Welvidor.BelviLix.CExtCreateSewerSeries"));
                // The sewer series entry follows the water entry's shape, with its own strings,
                // command type and sewer icons. The sewer flow calculation entry further down
                // reuses the same sewer icons.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_CreateSewerSeries,
                                                                   pBtnData,
                                                                   RibbonImages.pipeSewer16x16, RibbonImages.pipeSewer32x32));

                // Pipework - Pipe Series Updater
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PipeSeriesUpdaterHeaderText, "Pipe Series Updater",
                                (int)CRevString.EStringId.EStrId_PipeSeriesUpdaterHeaderToolTip, "Create and update BelviLix pipe series data to the project",
                                getCmdType("Welvidor.BelviLix.CExtPipeSeriesDataInjection"));
                // The updater entry binds CExtPipeSeriesDataInjection and is the third and last
                // subitem of the series group.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_PipeSeriesUpdater,
                                                                   pBtnData,
                                                                   RibbonImages.pipe_series_updater_16x16, RibbonImages.pipe_series_updater_32x32));

                // Second panel item: the Pipe Series group with its three entries.
                pRetPanel.addItem(pBtnComposite);

                // Pipework - Change product
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PipeProductChangeText, "Install\nProduct",
                                (int)CRevString.EStringId.EStrId_PipeProductChangeToolTip, "Install Product",
                                getCmdType("Welvidor.BelviLix.Install.CExtPipingProductInstall"));
                // Install Product is a standalone large button. Its label contains a newline that
                // splits it over two ribbon lines. Its command type is in the Install
                // sub-namespace, unlike every other type name in this getter, so the string must
                // keep that segment.
                pRetPanel.addItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_PipeProductChange,
                                                            pBtnData,
                                                            RibbonImages.select_product_1_16x16, RibbonImages.select_product_1_32x32));

                // First panel-level separator, placed between the drawing, series and install
                // tools and the calculation groups.
                pRetPanel.addSeparator();
                
                // The Calculation Control pulldown gathers nine entries. Its header label id is
                // EStrId_PipingExtensionsHeaderText, so changes to the visible header name go
                // through that id rather than an id named after calculation control.
                pPullDownBtnData = CommandUtils.CreatePullDownBtnData(
                                        Command.CommandGroupId.PayloadButtonBranch_PipingExtensions,
                                        (int)CRevString.EStringId.EStrId_PipingExtensionsHeaderText, "Calculation Control",
                                        (int)CRevString.EStringId.EStrId_PipingExtensionsToolTip, "Create new calculation controls");
                // The composite header shows the calculation controls images at 16 and 32 pixels.
                pBtnComposite = new CRevRibbonCompositeButtonModel(
                                        (int)CRevString.EStringId.EStrId_PipingExtensionsHeaderText,
                                        pPullDownBtnData,
                                        RibbonImages.calculationcontrols16x16, RibbonImages.calculationcontrols32x32);

                // Piping Extensions - Add Connection nodes
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_AddPipeConnectNodeText, "Connection Node",
                                (int)CRevString.EStringId.EStrId_AddPipeConnectNodeToolTip, "Add connection node to piping system",
                                getCmdType("Welvidor.BelviLix.CExtAddPipingConnectionNode"));
                // The connection node entry uses the two-image overload, with images named with
                // _16 and _32 suffixes.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_AddConnectionNode,
                                                                   pBtnData,
                                                                   RibbonImages.connection_node_16,
                                                                   RibbonImages.connection_node_32));

                // Piping Extensions - Simultaneity
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_WaterDemandText, "Simultaneity",
                                (int)CRevString.EStringId.EStrId_WaterDemandToolTip, "Set simultaneity",
                                getCmdType("Welvidor.BelviLix.CExtSimultaneousFactor"));
                // The simultaneity entry uses the four-image overload, which takes 16 pixel dark,
                // 16 pixel light, 32 pixel dark and 32 pixel light images. Every four-image call
                // in this file passes them in that order.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_WaterDemand,
                                                                   pBtnData,
                                                                    RibbonImages.samanaikaisuuskerroin_16x16_dark, RibbonImages.samanaikaisuuskerroin_16x16_light,
                                                                    RibbonImages.samanaikaisuuskerroin_32x32_dark, RibbonImages.samanaikaisuuskerroin_32x32_light));

                // Piping Extensions - Gas Diversity
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_GasDiversityText, "Gas diversity",
                                (int)CRevString.EStringId.EStrId_GasDiversityToolTip, "Set gas diversity",
                                getCmdType("Welvidor.BelviLix.CExtGasDiversity"));
                // The gas diversity entry and the H&C diversity entry after it share the same four
                // diversity factor images. Only their text ids and command types tell them apart.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_GasDiversity,
                                                                    pBtnData,
                                                                    RibbonImages.diversity_factor_16x16_dark, RibbonImages.diversity_factor_16x16_light,
                                                                    RibbonImages.diversity_factor_32x32_dark, RibbonImages.diversity_factor_32x32_light));

                // Piping Extensions - heating and cooling Diversity
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_HCDiversityText, "H&C diversity",
                                (int)CRevString.EStringId.EStrId_HCDiversityToolTip, "Set H&C diversity",
                                getCmdType("Welvidor.BelviLix.CExtHeatingAndCoolingDiversity"));
                // The H&C diversity entry binds CExtHeatingAndCoolingDiversity under the HC string
                // ids.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_HCDiversity,
                                                                    pBtnData,
                                                                    RibbonImages.diversity_factor_16x16_dark, RibbonImages.diversity_factor_16x16_light,
                                                                    RibbonImages.diversity_factor_32x32_dark, RibbonImages.diversity_factor_32x32_light));

                // Piping Extensions - Design area
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_DwDesignareaText, "Sprinkler Design Area",
                                (int)CRevString.EStringId.EStrId_DwDesignareaToolTip, "Add sprinkler design area",
                                getCmdType("Welvidor.BelviLix.CExtAddSprinklerDesignArea"));
                // The sprinkler design area entry registers under
                // PipingExtensionsBranch_AddDwDesignArea with the new dark and light design area
                // images.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_AddDwDesignArea,
                                                                    pBtnData,
                                                                    RibbonImages.sprinkler_design_area_alt_16x16_new_dark, RibbonImages.sprinkler_design_area_alt_16x16_new_light,
                                                                    RibbonImages.sprinkler_design_area_alt_32x32_new_dark, RibbonImages.sprinkler_design_area_alt_32x32_new_light));

                // Piping Extensions - Fire Hydrant design Area
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_FireHydrant_DesignAreaText, "Fire Hydrant Design Areas",
                                (int)CRevString.EStringId.EStrId_FireHydrant_DesignAreaToolTip, "Add fire hydrant to design areas",
                                getCmdType("Welvidor.BelviLix.CExtAddFireHydrantToDesignAreas"));
                // The fire hydrant design area entry uses the two-image overload with the hydrant
                // design area icons and binds CExtAddFireHydrantToDesignAreas.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_AddDwDesignArea,
                                                                    pBtnData,
                                                                    RibbonImages.fire_hydrant_design_area_alt_16x16, RibbonImages.fire_hydrant_design_area_alt_32x32));

                // Piping Extensions - Device Groups
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_WaterDeviceGroupsText, "Domestic Water Device Groups",
                                (int)CRevString.EStringId.EStrId_WaterDeviceGroupsText, "Domestic Water Device Groups",
                                getCmdType("Welvidor.BelviLix.CExtWaterDeviceGroups"));
                // The device groups entry uses EStrId_WaterDeviceGroupsText for both the label and
                // the tooltip.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_ConnectionNodes,
                                                                   pBtnData,
                                                                    RibbonImages.define_group_16x16, RibbonImages.define_group_32x32));
                // AvailabilityClassName is the Revit PushButtonData property that names a class
                // deciding when the command is enabled. Here it is set after the model was built
                // from pBtnData, to the same type name passed to getCmdType. This is the only
                // entry in the file that sets it.
                pBtnData.AvailabilityClassName = "Welvidor.BelviLix.CExtWaterDeviceGroups";

                // Piping Extensions - Node Pipe Link
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PipeNodeLiksText, "Add Connection\nNode Link",
                                (int)CRevString.EStringId.EStrId_PipeNodeliksToolTip, "Add connection node link between projects",
                                getCmdType("Welvidor.BelviLix.CExtConnectionNodePipeLink"));
                // The node link entry's label breaks over two lines through an embedded newline,
                // as does the label of the manage entry next.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_PipeNodeLiks,
                                                                   pBtnData,
                                                                    RibbonImages.connection_node_link_16x16, RibbonImages.connection_node_link_32x32));

                // Piping Extensions - Manage Node Pipe Link
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_ManagePipeNodeLiksText, "Manage Connection\nNode Link",
                                (int)CRevString.EStringId.EStrId_ManagePipeNodeliksToolTip, "Manage connection node link between projects",
                                getCmdType("Welvidor.BelviLix.CExtManageConnectionNodePipeLink"));
                // The manage node link entry is the ninth and last subitem of the Calculation
                // Control group, with dark and light icons at both sizes.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_ManagePipeNodeLiks,
                                                                   pBtnData,
                                                                    RibbonImages.manage_connection_node_links_16x16_dark, RibbonImages.manage_connection_node_links_16x16_light,
                                                                    RibbonImages.manage_connection_node_links_32x32_dark, RibbonImages.manage_connection_node_links_32x32_light));

                // Fourth panel item: the Calculation Control group.
                pRetPanel.addItem(pBtnComposite);

                // The Calculation pulldown holds twelve entries that six separators split into
                // seven blocks: component sizing (1), heating (3), water (2), sewer (1), sprinkler
                // (3), gas (1) and errors and warnings (1).
                pPullDownBtnData = CommandUtils.CreatePullDownBtnData(
                                        Command.CommandGroupId.PayloadButtonBranch_Calculation,
                                        (int)CRevString.EStringId.EStrId_CalculationText, "Calculation",
                                        (int)CRevString.EStringId.EStrId_CalculationToolTip, "Pipework calculations tools");
                // The composite for the calculation group uses the calculations icons. The
                // separators below go into this composite through its own addSeparator, not onto
                // the panel.
                pBtnComposite = new CRevRibbonCompositeButtonModel(
                                        (int)CRevString.EStringId.EStrId_CalculationText,
                                        pPullDownBtnData,
                                        RibbonImages.calculations16x16, RibbonImages.calculations32x32);

                // Pipework - Component Sizing
                pBtnData = CommandUtils.CreatePushBtnData(
                               (int)CRevString.EStringId.EStrId_PipeSizingComponentSizingText, "Component Sizing", 
                               (int)CRevString.EStringId.EStrId_PipeSizingComponentSizingText, "Component sizing",
                               getCmdType("Welvidor.BelviLix.CExtComponentSizingPiping"));
                // Component sizing passes the same text id for the label and the tooltip, with
                // English strings that differ only in capitalisation.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_ComponentSizing,
                                                                   pBtnData,
                                                                    RibbonImages.pipe_component_sizing_16x16_dark,
                                                                    RibbonImages.pipe_component_sizing_16x16_light,
                                                                    RibbonImages.pipe_component_sizing_32x32_dark,
                                                                    RibbonImages.pipe_component_sizing_32x32_light));

                // A separator inside the group closes the component sizing block and opens the
                // heating block.
                pBtnComposite.addSeparator();

                // Pipework - Heating Sizing
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_HeatingSizing_Text, "Heating Sizing",
                                (int)CRevString.EStringId.EStrId_HeatingSizing_ToolTip, "Start pipework heating sizing",
                               getCmdType("Welvidor.BelviLix.CExtPipeWorkSizingNew"));
                // The heating block has three entries in this order: sizing, pressure drop and
                // balancing. Each has its own dark and light icon set, and all three bind command
                // types whose names end in New.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_HeatingSizing,
                                                                    pBtnData,
                                                                RibbonImages.heaterCoolerSizing16x16_dark, RibbonImages.heaterCoolerSizing16x16_light,
                                                                RibbonImages.heaterCoolerSizing32x32_dark, RibbonImages.heaterCoolerSizing32x32_light));

                // Pipework - Heating Pressure Drop
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_HeatingPressureDropText, "Pressure Drop Calculation",
                                (int)CRevString.EStringId.EStrId_HeatingPressureDropToolTip, "Calculate the network pressure drop only",
                                getCmdType("Welvidor.BelviLix.CExtpipeWorkPressureDropCalculationNew"));
                // The pressure drop entry's type name is written with a lower-case p in pipeWork.
                // The compiler does not check these strings, so any rename of a command class must
                // be matched by hand.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_HeatingPressureDrop,
                                                                    pBtnData,
                                                                RibbonImages.network_pressure_count_16x16_dark, RibbonImages.network_pressure_count_16x16_light,
                                                                RibbonImages.network_pressure_count_32x32_dark, RibbonImages.network_pressure_count_32x32_light));

                // Pipework - Heating Balancing
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_HeatingBalancing_Text, "Heating Balancing",
                                (int)CRevString.EStringId.EStrId_HeatingBalancing_ToolTip, "Start pipework heating balancing",
                               getCmdType("Welvidor.BelviLix.CExtPipeWorkBalancingNew"));
                // Heating balancing closes the heating block and uses the heater cooler balancing
                // images.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_HeatingBalancing,
                                                                    pBtnData,
                                                                    RibbonImages.heaterCoolerBalancing16x16_dark, RibbonImages.heaterCoolerBalancing16x16_light,
                                                                    RibbonImages.heaterCoolerBalancing32x32_dark, RibbonImages.heaterCoolerBalancing32x32_light));

                // Separator between the heating and water blocks.
                pBtnComposite.addSeparator();

                // Pipework - Water Sizing
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_WaterSizing_Text, "Water Sizing",
                                (int)CRevString.EStringId.EStrId_WaterSizing_ToolTip, "Start pipework water sizing",
                               getCmdType("Welvidor.BelviLix.CExtPipeWorkWaterSizingNew"));
                // The water block holds two entries, sizing then balancing, each bound to a
                // command type ending in New.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_WaterSizing,
                                                                    pBtnData,
                                                                RibbonImages.waterSizing16x16_dark, RibbonImages.waterSizing16x16_light,
                                                                RibbonImages.waterSizing32x32_dark, RibbonImages.waterSizing32x32_light));

                // Pipework - Water Balancing
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_WaterBalancing_Text, "Water Balancing",
                                (int)CRevString.EStringId.EStrId_WaterBalancing_ToolTip, "Start pipework water balancing",
                               getCmdType("Welvidor.BelviLix.CExtPipeWorkWaterBalancingNew"));
                // Water balancing is the second and last entry of the water block.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_WaterBalancing,
                                                                    pBtnData,
                                                                RibbonImages.waterBalancing16x16_dark, RibbonImages.waterBalancing16x16_light,
                                                                RibbonImages.waterBalancing32x32_dark, RibbonImages.waterBalancing32x32_light));

                // Separator before the one-entry sewer block.
                pBtnComposite.addSeparator();

                // Pipework - sewer flow calculation
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_SewerFlowCalc1, "Sewer Flow Calculation",
                                (int)CRevString.EStringId.EStrId_SewerFlowCalc2, "Start sewer flow calculation",
                                getCmdType("Welvidor.BelviLix.CExtSewerFlowCalcNew"));
                // The sewer flow entry uses EStrId_SewerFlowCalc1 and EStrId_SewerFlowCalc2 as its
                // label and tooltip ids. It shows the same sewer icons as the sewer series entry.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_SewerFlowCalculation,
                                                                    pBtnData,
                                                                    RibbonImages.pipeSewer16x16, RibbonImages.pipeSewer32x32));

                // Separator before the sprinkler block.
                pBtnComposite.addSeparator();

                // Pipework - Sprinkler Sizing
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_DwSizing_Text, "Sprinkler Sizing",
                                (int)CRevString.EStringId.EStrId_DwSizing_ToolTip, "Start sprinkler sizing",
                               getCmdType("Welvidor.BelviLix.CExtSprinklerSizingNew"));
                // The sprinkler block has three entries in this order: sizing, calculation and dry
                // calculation.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_DwSizing,
                                                                    pBtnData,
                                                                RibbonImages.sprinkler_sizing_16x16_dark, RibbonImages.sprinkler_sizing_16x16_light,
                                                                RibbonImages.sprinkler_sizing_32x32_dark, RibbonImages.sprinkler_sizing_32x32_light));

                // Pipework - Sprinkler Calculation
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_DwCalculation_Text, "Sprinkler Calculation",
                                (int)CRevString.EStringId.EStrId_DwCalculation_ToolTip, "Start sprinkler calculation",
                               getCmdType("Welvidor.BelviLix.CExtSprinklerCalculationNew"));
                // The sprinkler calculation entry's four images use _16 and _32 suffixes instead
                // of the 16x16 and 32x32 naming of their neighbours.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_DwCalculation,
                                                                    pBtnData,
                                                                RibbonImages.Calculate_sprinkler_16_dark, RibbonImages.Calculate_sprinkler_16_light,
                                                                RibbonImages.Calculate_sprinkler_32_dark, RibbonImages.Calculate_sprinkler_32_light));

                // Pipework - Dry Sprinkler Calculation
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_DrySprinklerCalculation_Text, "Dry Sprinkler Calculation",
                                (int)CRevString.EStringId.EStrId_DrySprinklerCalculation_ToolTip, "Start dry sprinkler calculation",
                               getCmdType("Welvidor.BelviLix.CExtDrySprinklerCalculation"));
                // The dry sprinkler entry binds CExtDrySprinklerCalculation, whose name has no New
                // suffix, unlike the other sprinkler entries.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_DrySprinklerCalculation,
                                                                    pBtnData,
                                                                RibbonImages.Calculate_dry_sprinkler_16_dark, RibbonImages.Calculate_dry_sprinkler_16_light,
                                                                RibbonImages.Calculate_dry_sprinkler_32_dark, RibbonImages.Calculate_dry_sprinkler_32_light));

                // Separator before the one-entry gas block.
                pBtnComposite.addSeparator();

                // Pipework - Gas Sizing
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_GasCalculation_Text, "Gas Sizing & Pressure Calculation",
                                (int)CRevString.EStringId.EStrId_GasCalculation_ToolTip, "Start gas sizing & pressure calculation",
                               getCmdType("Welvidor.BelviLix.CExtGasCalculationNew"));
                // Gas sizing and pressure calculation share one entry and one command type,
                // CExtGasCalculationNew.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_GasSizing,
                                                                    pBtnData,
                                                                RibbonImages.a_gas_sizing_16x16_dark, RibbonImages.a_gas_sizing_16x16_light,
                                                                RibbonImages.a_gas_sizing_32x32_dark, RibbonImages.a_gas_sizing_32x32_light));

                // Separator that sets errors and warnings apart as the final block.
                pBtnComposite.addSeparator();

                // Piping Extensions - Errors and warnings
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_ErrorsAndWarnings, "Errors and Warnings",
                                (int)CRevString.EStringId.EStrId_ErrorsAndWarningsToolTip, "Show errors and warnings",
                                getCmdType("Welvidor.BelviLix.CExtErrorsAndWarningsPiping"));
                // The errors and warnings entry is the twelfth and last subitem and uses the
                // cancel icons at both sizes.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_ErrorsAndWarnings,
                                                                    pBtnData,
                                                                    RibbonImages.cancel_16x16, RibbonImages.cancel_32x32));
                // Fifth panel item: the Calculation group, complete with its entries and
                // separators.
                pRetPanel.addItem(pBtnComposite);

                // Second panel-level separator, placed after the calculation groups and before the
                // connection tools.
                pRetPanel.addSeparator();

                // Pipework - Pipe Wizard
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PipeWizard, "Pipe Connection",
                                (int)CRevString.EStringId.EStrId_PipingWizard, "Pipe connection wizard for radiators",
                                getCmdType("Welvidor.BelviLix.CExtPipeConnection"));
                // The pipe connection wizard is the sixth panel item, a standalone button. Its
                // label and tooltip come from two different ids, EStrId_PipeWizard and
                // EStrId_PipingWizard.
                pRetPanel.addItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_PipeWizard,
                                                            pBtnData,
                                                            RibbonImages.pipe_connection_16x16, RibbonImages.pipe_connection_32x32));

                // Piping Extensions - Drainage Manhole
                pPullDownBtnData = CommandUtils.CreateSplitBtnData(
                                        Command.CommandGroupId.PayloadButtonBranch_DrainageManhole,
                                        (int)CRevString.EStringId.EStrId_DrainageManholeHeaderText, "Drainage Manhole",
                                        (int)CRevString.EStringId.EStrId_AddDrainageManholeToolTip, "Create a generic drainage manhole");
                // Split group for drainage manholes. The composite is given
                // EStrId_AddDrainageManhole as its label id, while the split data carries the
                // header text id.
                pBtnComposite = new CRevRibbonCompositeButtonModel((int)CRevString.EStringId.EStrId_AddDrainageManhole,
                                                                    pPullDownBtnData,
                                                                    RibbonImages.manhole_16x16, RibbonImages.manhole_32x32);

                // The create entry's label breaks into two lines at the newline and binds
                // CExtCreateGenericDrainageManhole.
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_AddDrainageManhole, "Drainage\nManhole",
                                (int)CRevString.EStringId.EStrId_AddDrainageManholeToolTip, "Create a generic drainage manhole",
                                getCmdType("Welvidor.BelviLix.CExtCreateGenericDrainageManhole"));
                // The first subitem uses the same manhole icons as the group header.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_CreateGenericDrainageManhole,
                                                                    pBtnData,
                                                                    RibbonImages.manhole_16x16, RibbonImages.manhole_32x32));

                // The update entry binds CExtUpdateGenericDrainageManhole and has a two-line
                // label.
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_UpdateDrainageManhole, "Update\nDrainage Manhole",
                                (int)CRevString.EStringId.EStrId_UpdateDrainageManholeToolTip, "Update the connections of a generic drainage manhole",
                                getCmdType("Welvidor.BelviLix.CExtUpdateGenericDrainageManhole"));
                // The second and last subitem of the manhole group uses the update manhole icons.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeBranch_UpdateGenericDrainageManhole,
                                                                    pBtnData,
                                                                    RibbonImages.update_manhole_16x16, RibbonImages.update_manhole_32x32));

                // Seventh panel item: the drainage manhole split group.
                pRetPanel.addItem(pBtnComposite);

                // Piping Extensions - Sewer Connections
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PiplingExtensionsSewerConnectionWizard, "Sewer Connection",
                                (int)CRevString.EStringId.EStrId_SewerConnectionToolTip, "Connection wizard for sewer and sewer pipes",
                                    getCmdType("Welvidor.BelviLix.CExtSewerConnection"));
                // Eighth panel item: a standalone sewer connection wizard button with the drain
                // connection icons.
                pRetPanel.addItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_SewerConnections,
                                                            pBtnData,
                                                            RibbonImages.drain_connection_16x16, RibbonImages.drain_connection_32x32));

                // Piping Extensions - Smart Connections
                pPullDownBtnData = CommandUtils.CreateSplitBtnData(
                                        Command.CommandGroupId.PayloadButtonBranch_SmartConnections,
                                        (int)CRevString.EStringId.EStrId_SmartConnection,"Sprinkler Connection",
                                        (int)CRevString.EStringId.EStrId_SmartConnection2, "Connection wizard for Sprinklers");
                // Split group for sprinkler connections. Its header is the only composite in this
                // file built with the four-image overload.
                pBtnComposite = new CRevRibbonCompositeButtonModel(
                                      (int)CRevString.EStringId.EStrId_SmartConnection,
                                       pPullDownBtnData,
                                       RibbonImages.sprinkler_connect_16_dark, RibbonImages.sprinkler_connect_16_light,
                                       RibbonImages.sprinkler_connect_32_dark, RibbonImages.sprinkler_connect_32_light
                                   );
                // The first subitem repeats the header's label and tooltip ids and texts exactly,
                // and the same four images follow.
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_SmartConnection, "Sprinkler Connection",
                                (int)CRevString.EStringId.EStrId_SmartConnection2, "Connection wizard for Sprinklers",
                                 getCmdType("Welvidor.BelviLix.CExtSmartConnection"));
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_SmartConnections,
                                                                   pBtnData,
                                                                   RibbonImages.sprinkler_connect_16_dark, RibbonImages.sprinkler_connect_16_light,
                                                                   RibbonImages.sprinkler_connect_32_dark, RibbonImages.sprinkler_connect_32_light));


                // Piping Connections - Convert To Flex
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PipingExtensionsConvertToFlex, "Convert To Flex",
                                (int)CRevString.EStringId.EStrId_PipingExtensionsConvertToFlexToolTip, "Convert To Flex",
                                 getCmdType("Welvidor.BelviLix.CExtRigidToFlexPipe"));
                // Convert To Flex is added as the second subitem of the sprinkler connection split
                // group. It binds CExtRigidToFlexPipe and has dark and light images at both sizes.
                pBtnComposite.addSubItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_ConvertToFlex,
                                                                   pBtnData,
                                                                   RibbonImages.rigid_to_flex_pipe_16x16_dark,
                                                                   RibbonImages.rigid_to_flex_pipe_16x16_light,
                                                                   RibbonImages.rigid_to_flex_pipe_32x32_dark,
                                                                   RibbonImages.rigid_to_flex_pipe_32x32_light));
                // Ninth panel item: the sprinkler connection group with its two entries.
                pRetPanel.addItem(pBtnComposite);

                // Piping Extensions - Floorheat
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_FloorheatText, "Floorheat",
                                (int)CRevString.EStringId.EStrId_FloorheatToolTip, "Create floorheat circuit",
                                getCmdType("Welvidor.BelviLix.CExtFloorHeatInstall"));
                // Tenth panel item: a standalone floorheat button that binds CExtFloorHeatInstall.
                pRetPanel.addItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_Floorheat,
                                                            pBtnData,
                                                            RibbonImages.floorHeat16x16, RibbonImages.floorHeat32x32));

                // Piping Extensions - Plug
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PlugText, "Plug",
                                (int)CRevString.EStringId.EStrId_PlugToolTip, "Add plug",
                                getCmdType("Welvidor.BelviLix.CExtAddPlug"));
                // The plug, valve and circulation point models are held in locals instead of being
                // added straight away, because all three go into one stacked item below.
                CRevRibbonButtonModel plugButton = new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_Plug,
                                                            pBtnData,
                                                            RibbonImages.pipePlug16x16, RibbonImages.pipePlug32x32);

                // Piping Extensions - Valve
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_ValveText, "Valve Tool",
                               (int)CRevString.EStringId.EStrId_ValveToolTip, "Add valves to radiators automatically",
                                getCmdType("Welvidor.BelviLix.CExtAddValveToRadiator"));
                // The valve model is the second of the three stacked models and uses the radiator
                // valve icons.
                CRevRibbonButtonModel valveButton = new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_Valve,
                                                            pBtnData,
                                                            RibbonImages.radiator_valve_16x16, RibbonImages.radiator_valve_32x32);

                // Piping Extensions - Circulation Point
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_CirculationPointText, "DHWR Circulation Point",
                                (int)CRevString.EStringId.EStrId_CirculationPointToolTip, "Add DHWR circulation point",
                                getCmdType("Welvidor.BelviLix.CExtAddCirculationPoint"));
                // The circulation point model is the third stacked model and binds
                // CExtAddCirculationPoint.
                CRevRibbonButtonModel circulationPointButton = new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_CirculationPoint,
                                                            pBtnData,
                                                            RibbonImages.circulationpoint16x16, RibbonImages.circulationpoint16x16);
                // CRevRibbonStackedItemModel receives plug, valve and circulation point in that
                // argument order, and the stack becomes the eleventh panel item.
                pRetPanel.addItem(new CRevRibbonStackedItemModel(plugButton, valveButton, circulationPointButton));

                // Piping Extensions - Component Numbering
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PartNumberingText, "Part Numbering",
                                (int)CRevString.EStringId.EStrId_PartNumberingToolTip, "Piping Part Numbering",
                                getCmdType("Welvidor.BelviLix.CExtPipePartNumbering"));
                // Twelfth and last panel item: part numbering, built with the four-image overload.
                pRetPanel.addItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingExtensionsBranch_ComponentNumbering,
                                                            pBtnData,
                                                            RibbonImages.component_numbering_16x16_dark, RibbonImages.component_numbering_16x16_light,
                                                            RibbonImages.component_numbering_32x32_dark, RibbonImages.component_numbering_32x32_light));
                

                // GC.KeepAlive keeps the factory instance reachable up to this call, so it cannot
                // be collected while the getter is still running.
                GC.KeepAlive(this);
                // Returns the filled template to the caller. The template is built anew on each
                // read of the property.
                return pRetPanel;
            }
        }

        /// <summary>
        /// The smaller panel holds two standalone buttons for pipe system work, with no composites,
        /// stacks or separators.
        /// </summary>
        public CRevRibbonPanelTemplate pipingSystemPanelTemplate
        {
            // Same straight-line pattern as the piping panel getter, with no branching or
            // exception handling.
            get
            {
                // Only button data and the panel are needed here, because both entries go directly
                // onto the panel.
                PushButtonData pBtnData = null;
                CRevRibbonPanelTemplate pRetPanel = null;

                pBtnData = null;
                // The title uses the piping system tools string id paired with English text.
                pRetPanel = new CRevRibbonPanelTemplate(CRevString.localStr((int)CRevString.EStringId.EStrId_PipingSystemToolsBranchText, "System Tools"));

                /////////// Change Pipe System ///////////
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PipingSystemChangeSystemText, "Change System",
                                (int)CRevString.EStringId.EStrId_PipingSystemChangeSystemToolTip, "Change system",
                                getCmdType("Welvidor.BelviLix.CExtPipeChangeSystem"));
                // The change system button uses the four-image overload and binds
                // CExtPipeChangeSystem.
                pRetPanel.addItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipeSystemBranch_ChangeSystem,
                                                           pBtnData,
                                                            RibbonImages.changesystempipe16x16_dark, RibbonImages.changesystempipe16x16_light,
                                                            RibbonImages.changesystempipe32x32_dark, RibbonImages.changesystempipe32x32_light));

                // System Type manager
                pBtnData = CommandUtils.CreatePushBtnData(
                                (int)CRevString.EStringId.EStrId_PipeSystemTypeManager, "System Type\nManager",
                                (int)CRevString.EStringId.EStrId_PipeSystemTypeManagerTooltip, "System type manager",
                                getCmdType("Welvidor.BelviLix.CExtPipeSystemTypeManager"));
                // The system type manager label breaks over two lines at its newline. It registers
                // under a PipingSystemBranch id, while the button above uses a PipeSystemBranch
                // id.
                pRetPanel.addItem(new CRevRibbonButtonModel(Command.PayloadButtonID.PipingSystemBranch_SystemTypeManager,
                                                                    pBtnData,
                                                                    RibbonImages.system_type_manager_16x16_dark, RibbonImages.system_type_manager_16x16_light,
                                                                    RibbonImages.system_type_manager_32x32_dark, RibbonImages.system_type_manager_32x32_light));

                // The same keep-alive call as in the piping panel getter, placed before the
                // return.
                GC.KeepAlive(this);
                return pRetPanel;
            }
        }
    }
}
