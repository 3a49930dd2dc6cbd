/*
 * Defines three ribbon panel templates as property getters: modelling and coordination,
 * ventilation tools and ventilation system tools. Each getter creates a panel with a localized
 * title, builds push-button data through CommandUtils with the command class named by its full
 * type name, and wraps it in a button model with icons. The model is then added alone, inside a
 * split or pull-down composite, or in a stacked column. Separators divide the ventilation panel
 * into four groups. The getters share no state except the factory's getCmdType, and each returns
 * its own finished panel.
 */
using Autodesk.Revit.UI;
using QuateZo;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	public partial class CRevBelviLixRibbonPanelTemplateFactory
	{

		/// <summary>
		/// Builds a new panel template on every read, so callers that keep the result should read
		/// it once. Item order here is the order of the panel, from left to right.
		/// </summary>
		public CRevRibbonPanelTemplate modellingCoordinationTemplate
		{
			get
			{
				// Every local starts null and is assigned before it is read; a model enters the
				// panel only through panel.addItem, so building one without adding it leaves it
				// out of the panel.
				PushButtonData buttonData = null;
				CRevRibbonButtonModel angleToHorizontalButton = null;
				CRevRibbonButtonModel standardConnectionButton = null;
				CRevRibbonButtonModel smartMoveButton = null;
				PulldownButtonData splitButtonData = null;
				CRevRibbonCompositeButtonModel crossingButton = null;
				CRevRibbonCompositeButtonModel branchButton = null;
				CRevRibbonPanelTemplate panel = null;
				// Text arguments throughout come in pairs: a resource id and the English fallback
				// for that id.
				panel = new CRevRibbonPanelTemplate(CRevString.localStr(21357, "Modelling & Coordination"));
				// The command class is named by a string, so renaming or moving a command class
				// means updating it here; the compiler does not check it.
				buttonData = CommandUtils.CreatePushBtnData(21370, "Angle to Horizontal", 21372, "Angle to Horizontal", this.getCmdType("Welvidor.BelviLix.CExtAngleToHorizontal"));
				// The two-image overload takes a single small and large icon; the four-image
				// overload used elsewhere adds dark and light theme variants.
				angleToHorizontalButton = new CRevRibbonButtonModel(1053, buttonData, RibbonImages.angletohorizontal16x16, RibbonImages.angletohorizontal32x32);
				// Standard Connection binds to CExtSpecialConnections; its label and command class
				// name differ, so search by class name when tracing it.
				buttonData = CommandUtils.CreatePushBtnData(21378, "Standard Connection", 21380, "Standard Connection", this.getCmdType("Welvidor.BelviLix.CExtSpecialConnections"));
				// The model's first argument is a bare number here (1054) and a named CommandId
				// member in later buttons such as HorizontalCrossing; both forms fill the same
				// place.
				standardConnectionButton = new CRevRibbonButtonModel(1054, buttonData, RibbonImages.standard_connection_16x16_dark, RibbonImages.standard_connection_16x16_light, RibbonImages.standard_connection_16x16_dark, RibbonImages.standard_connection_16x16_light);
				// Smart Move binds to CExtChangeSegmentOffset, another case where label and class
				// name differ.
				buttonData = CommandUtils.CreatePushBtnData(69208, "Smart Move", 69210, "Smart Move", this.getCmdType("Welvidor.BelviLix.CExtChangeSegmentOffset"));
				// Smart Move is the last button built before the stack, so the column reads Angle
				// to Horizontal, Standard Connection, Smart Move.
				smartMoveButton = new CRevRibbonButtonModel(1062, buttonData, RibbonImages.smart_move_16x16_dark, RibbonImages.smart_move_16x16_light, RibbonImages.smart_move_16x16_dark, RibbonImages.smart_move_16x16_light);
				// Groups the three buttons into one stacked column, top to bottom in argument
				// order. buttonData is reused, so each button model must be built before
				// buttonData is reassigned.
				panel.addItem(new CRevRibbonStackedItemModel(angleToHorizontalButton, standardConnectionButton, smartMoveButton));
				// A split button: its first sub item repeats the split's own text ids
				// (29216/29217), so the face reads the same as that command.
				splitButtonData = CommandUtils.CreateSplitBtnData(CommandGroupId.CmdgVerticalCrossing, 29216, "Vertical\nCrossing", 29217, "Vertical Crossing");
				// The composite's first argument, 29216, equals the split's text id, while its
				// first sub item's model number is 1052.
				crossingButton = new CRevRibbonCompositeButtonModel(29216, splitButtonData, RibbonImages.crossing16x16_dark, RibbonImages.crossing16x16_light, RibbonImages.crossing32x32_dark, RibbonImages.crossing32x32_light);
				// A "\n" in a label breaks it over two lines on a large button.
				buttonData = CommandUtils.CreatePushBtnData(29216, "Vertical\nCrossing", 29217, "Vertical Crossing", this.getCmdType("Welvidor.BelviLix.CExtVerticalCrossing"));
				crossingButton.addSubItem(new CRevRibbonButtonModel(1052, buttonData, RibbonImages.crossing16x16_dark, RibbonImages.crossing16x16_light, RibbonImages.crossing32x32_dark, RibbonImages.crossing32x32_light));
				// The sub items alternate single and multi variants: Vertical, Multi Vertical,
				// Horizontal, Multi Horizontal, each bound to its own command class.
				buttonData = CommandUtils.CreatePushBtnData(21520, "Multi Vertical\nCrossing", 21521, "Multi Vertical Crossing", this.getCmdType("Welvidor.BelviLix.CExtMultiVerticalCrossing"));
				// Multi Vertical Crossing names its model by the bare number 1055, the last bare
				// number in this split.
				crossingButton.addSubItem(new CRevRibbonButtonModel(1055, buttonData, RibbonImages.multicrossing_16x16_dark, RibbonImages.multicrossing_16x16_light, RibbonImages.multicrossing_32x32_dark, RibbonImages.multicrossing_32x32_light));
				buttonData = CommandUtils.CreatePushBtnData(65920, "Horizontal\nCrossing", 65921, "Horizontal Crossing", this.getCmdType("Welvidor.BelviLix.CExtHorizontalCrossing"));
				// From here on, the crossing sub items pass CommandId members instead of bare
				// numbers as the model's first argument.
				crossingButton.addSubItem(new CRevRibbonButtonModel(CommandId.HorizontalCrossing, buttonData, RibbonImages.HorizontalCrossing_16x16_dark, RibbonImages.HorizontalCrossing_16x16_light, RibbonImages.HorizontalCrossing_32x32_dark, RibbonImages.HorizontalCrossing_32x32_light));
				buttonData = CommandUtils.CreatePushBtnData(21522, "Multi Horizontal\nCrossing", 21523, "Multi Horizontal Crossing", this.getCmdType("Welvidor.BelviLix.CExtMultiHorizontalCrossing"));
				crossingButton.addSubItem(new CRevRibbonButtonModel(CommandId.MultiHorizontalCrossing, buttonData, RibbonImages.multi_horizontal_crossing_16x16_dark, RibbonImages.multi_horizontal_crossing_16x16_light, RibbonImages.multi_horizontal_crossing_32x32_dark, RibbonImages.multi_horizontal_crossing_32x32_light));
				// Same pattern as the crossing split: the first sub item (Copy Branch) shares ids
				// 21992/21993 with the split face.
				splitButtonData = CommandUtils.CreateSplitBtnData(CommandGroupId.CmdgMoveCopyBranch, 21992, "Move/Copy\nBranch", 21993, "Move/Copy Branch");
				// The branch composite's first argument, 21992, equals its own text id, as the
				// crossing composite does with 29216.
				branchButton = new CRevRibbonCompositeButtonModel(21992, splitButtonData, RibbonImages.branch_copy_16_dark, RibbonImages.branch_copy_16_light, RibbonImages.branch_copy_32_dark, RibbonImages.branch_copy_32_light);
				// Copy Branch binds to CExtCopyBranch, although the label reads Move/Copy Branch.
				buttonData = CommandUtils.CreatePushBtnData(21992, "Move/Copy\nBranch", 21993, "Move/Copy Branch", this.getCmdType("Welvidor.BelviLix.CExtCopyBranch"));
				branchButton.addSubItem(new CRevRibbonButtonModel(1243, buttonData, RibbonImages.branch_copy_16_dark, RibbonImages.branch_copy_16_light, RibbonImages.branch_copy_32_dark, RibbonImages.branch_copy_32_light));
				// Erase Branch passes 21996 as both label id and tooltip id, so both show the same
				// text with the same fallback.
				buttonData = CommandUtils.CreatePushBtnData(21996, "Erase Branch", 21996, "Erase Branch", this.getCmdType("Welvidor.BelviLix.CExtEraseBranch"));
				// Copy Branch (1243) and Erase Branch (1244) are the only two entries of this
				// split.
				branchButton.addSubItem(new CRevRibbonButtonModel(1244, buttonData, RibbonImages.branch_delete_16_dark, RibbonImages.branch_delete_16_light, RibbonImages.branch_delete_32_dark, RibbonImages.branch_delete_32_light));
				// The two composite buttons share one stacked column, crossing on top.
				panel.addItem(new CRevRibbonStackedItemModel(crossingButton, branchButton));
				// Segment Adjustment is the only single button in this panel and sits right of the
				// two stacked columns; it uses the two-image overload with a CommandId member.
				buttonData = CommandUtils.CreatePushBtnData(21532, "Segment\nAdjustment", 21534, "Segment Adjustment", this.getCmdType("Welvidor.BelviLix.CExtSegmentAdjustment"));
				panel.addItem(new CRevRibbonButtonModel(CommandId.SegmentAdjustment, buttonData, RibbonImages.SegmentAdjustment_16x16, RibbonImages.SegmentAdjustment_32x32));
				// Keeps this factory reachable until the panel is fully built, even though it is
				// not used after the last getCmdType call.
				System.GC.KeepAlive(this);
				// The returned panel holds three items, left to right: the three-button stack, the
				// crossing and branch stack, and Segment Adjustment.
				return panel;
			}
		}
		/// <summary>
		/// Builds the ventilation tools panel. Separators split it into four groups: drawing,
		/// calculation, devices and fittings, and export.
		/// </summary>
		public CRevRibbonPanelTemplate ventilationtPanelTemplate
		{
			get
			{
				// buttonData and compositeButton are reused through the whole getter; each
				// composite is handed to panel.addItem before the variable is reassigned, since
				// sub items added afterwards would go to the next composite.
				PushButtonData buttonData = null;
				CRevRibbonCompositeButtonModel compositeButton = null;
				CRevRibbonPanelTemplate panel = null;
				PulldownButtonData pulldownButtonData = null;
				// Repeats the null initialisation above; both locals are assigned before first use
				// anyway.
				compositeButton = null;
				buttonData = null;
				panel = new CRevRibbonPanelTemplate(CRevString.localStr(21052, "Ventilation Tools"));
				// Created as a split button although held in a PulldownButtonData variable. The
				// first sub item, Duct, repeats ids 21112/21114 and acts as the face command.
				pulldownButtonData = CommandUtils.CreateSplitBtnData(CommandGroupId.CmdvDuct, 21112, "Duct", 21114, "Draw duct network");
				// Face and first entry share the two-image overload and the same duct icons, so
				// they look alike.
				compositeButton = new CRevRibbonCompositeButtonModel(21112, pulldownButtonData, RibbonImages.duct_16x16, RibbonImages.duct_32x32);
				// Duct binds to CExtDuctDrawing, the plain drawing command; the two entries after
				// it are 3D Duct and Options.
				buttonData = CommandUtils.CreatePushBtnData(21112, "Duct", 21114, "Draw duct network", this.getCmdType("Welvidor.BelviLix.CExtDuctDrawing"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2001, buttonData, RibbonImages.duct_16x16, RibbonImages.duct_32x32));
				// 3D Duct uses 67478 for both label and tooltip and names its model
				// CommandId.DuctRoutingTool; its class is CExtDuctRoutingTool.
				buttonData = CommandUtils.CreatePushBtnData(67478, "3D Duct", 67478, "3D Duct", this.getCmdType("Welvidor.BelviLix.CExtDuctRoutingTool"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(CommandId.DuctRoutingTool, buttonData, RibbonImages.routing_duct_16x16, RibbonImages.routing_duct_32x32));
				// Options binds to its own class, CExtDuctDrawingOptions, rather than to
				// CExtDuctDrawing.
				buttonData = CommandUtils.CreatePushBtnData(49551, "Options", 49552, "Draw duct network with options dialog", this.getCmdType("Welvidor.BelviLix.CExtDuctDrawingOptions"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2028, buttonData, RibbonImages.channel_settings_16x16, RibbonImages.channel_settings_32x32));
				// The duct split is the first item on the panel, left of Duct Series.
				panel.addItem(compositeButton);
				// A plain pull-down, unlike the split above: its face only opens the list and runs
				// no command itself.
				pulldownButtonData = CommandUtils.CreatePullDownBtnData(CommandGroupId.CmdgDuctSeries, 21058, "Duct Series", 21060, "Create duct series to project");
				// The create command's sub item repeats the pull-down's ids 21058/21060; the
				// updater, added next, has its own ids 49204/49208.
				compositeButton = new CRevRibbonCompositeButtonModel(21058, pulldownButtonData, RibbonImages.duct_series_16x16, RibbonImages.duct_series_32x32);
				buttonData = CommandUtils.CreatePushBtnData(21058, "Duct Series", 21060, "Create duct series to project", this.getCmdType("Welvidor.BelviLix.CExtCreateDuctSeries"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2002, buttonData, RibbonImages.duct_series_16x16, RibbonImages.duct_series_32x32));
				// The updater binds to CExtDuctSeriesDataInjection, so label and class name differ
				// here too.
				buttonData = CommandUtils.CreatePushBtnData(49204, "Duct Series Updater", 49208, "Create and update BelviLix duct series data to the project", this.getCmdType("Welvidor.BelviLix.CExtDuctSeriesDataInjection"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2003, buttonData, RibbonImages.duct_series_updater_16x16, RibbonImages.duct_series_updater_32x32));
				panel.addItem(compositeButton);
				// This full name includes the Install namespace, where the class's
				// defaultDiscipline override returns Mechanical.
				buttonData = CommandUtils.CreatePushBtnData(21351, "Install\nProduct", 21355, "Install Product", this.getCmdType("Welvidor.BelviLix.Install.CExtVentilationProductInstall"));
				// Install Product closes the first group as a single button, after the duct split
				// and the duct-series pull-down.
				panel.addItem(new CRevRibbonButtonModel(1103, buttonData, RibbonImages.select_product_1_16x16, RibbonImages.select_product_1_32x32));
				// A separator starts a new visual group. Items before and after it stay in call
				// order.
				panel.addSeparator();
				// Sub items appear in the drop-down in the order they are added.
				pulldownButtonData = CommandUtils.CreatePullDownBtnData(CommandGroupId.CmdvCalculationCtrls, 21082, "Calculation Control", 21084, "Create new calculation controls");
				// This pull-down collects seven entries: Pressure Sensor, Sound Source, Diversity,
				// VAV Zones, Connection Node and the two connection-node-link commands.
				compositeButton = new CRevRibbonCompositeButtonModel(21082, pulldownButtonData, RibbonImages.calculationcontrols16x16, RibbonImages.calculationcontrols32x32);
				// Pressure Sensor and Sound Source use the four-image overload, while VAV Zones
				// and Connection Node use the two-image one.
				buttonData = CommandUtils.CreatePushBtnData(21086, "Pressure Sensor", 21088, "Add pressure sensor to air system", this.getCmdType("Welvidor.BelviLix.CExtAddPressureSensor"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2004, buttonData, RibbonImages.pressuresensor16x16_dark, RibbonImages.pressuresensor16x16_light, RibbonImages.pressuresensor32x32_dark, RibbonImages.pressuresensor32x32_light));
				buttonData = CommandUtils.CreatePushBtnData(21090, "Sound Source", 21092, "Add sound source to air system", this.getCmdType("Welvidor.BelviLix.CExtAddSoundSource"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2005, buttonData, RibbonImages.soundsource16x16_dark, RibbonImages.soundsource16x16_light, RibbonImages.soundsource32x32_dark, RibbonImages.soundsource32x32_light));
				// Diversity names its model through CommandId.DiversityFactors while its
				// neighbours pass bare numbers.
				buttonData = CommandUtils.CreatePushBtnData(67502, "Diversity", 67506, "Add diversity factor to a duct or ducts", this.getCmdType("Welvidor.BelviLix.CExtDiversityFactors"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(CommandId.DiversityFactors, buttonData, RibbonImages.diversity_factor_16x16_dark, RibbonImages.diversity_factor_16x16_light, RibbonImages.diversity_factor_32x32_dark, RibbonImages.diversity_factor_32x32_light));
				buttonData = CommandUtils.CreatePushBtnData(62886, "VAV Zones", 62887, "Edit VAV Zones", this.getCmdType("Welvidor.BelviLix.CExtVAVZones"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2029, buttonData, RibbonImages.add_zone_16x16, RibbonImages.add_zone_32x32));
				buttonData = CommandUtils.CreatePushBtnData(62002, "Connection Node", 62004, "Add connection node to air system", this.getCmdType("Welvidor.BelviLix.CExtAddVentilationConnectionNode"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2006, buttonData, RibbonImages.connection_node_16, RibbonImages.connection_node_32));
				// The two link commands bind to CExtConnectionNodeLink and
				// CExtManageConnectionNodeLink; their tooltips speak of links between projects.
				buttonData = CommandUtils.CreatePushBtnData(72130, "Add Connection\nNode Link", 72132, "Add connection node link between projects", this.getCmdType("Welvidor.BelviLix.CExtConnectionNodeLink"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2025, buttonData, RibbonImages.connection_node_link_16x16, RibbonImages.connection_node_link_32x32));
				buttonData = CommandUtils.CreatePushBtnData(72134, "Manage Connection\nNode Link", 72136, "Manage connection node link between projects", this.getCmdType("Welvidor.BelviLix.CExtManageConnectionNodeLink"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2026, buttonData, RibbonImages.manage_connection_node_links_16x16_dark, RibbonImages.manage_connection_node_links_16x16_light, RibbonImages.manage_connection_node_links_32x32_dark, RibbonImages.manage_connection_node_links_32x32_light));
				// The calculation-control pull-down is the first item after the separator.
				panel.addItem(compositeButton);
				// A second pull-down whose entries keep the order added below.
				pulldownButtonData = CommandUtils.CreatePullDownBtnData(CommandGroupId.CmdvCalculation, 21054, "Calculation Old", 21056, "Ductwork calculation tools");
				// The fallback label reads "Calculation Old" while most entries bind to classes
				// ending in New; labels and class names are set independently.
				compositeButton = new CRevRibbonCompositeButtonModel(21054, pulldownButtonData, RibbonImages.calculations16x16, RibbonImages.calculations32x32);
				// Component Sizing comes first and uses 75616 for both label and tooltip.
				buttonData = CommandUtils.CreatePushBtnData(75616, "Component Sizing", 75616, "Component sizing", this.getCmdType("Welvidor.BelviLix.CExtComponentSizingVen"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2031, buttonData, RibbonImages.fd_sizing_16x16_dark, RibbonImages.fd_sizing_16x16_light, RibbonImages.fd_sizing_32x32_dark, RibbonImages.fd_sizing_32x32_light));
				buttonData = CommandUtils.CreatePushBtnData(21062, "Sizing", 21064, "Start ductwork sizing", this.getCmdType("Welvidor.BelviLix.CExtDuctWorkSizingNew"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2007, buttonData, RibbonImages.ductsizing16x16_dark, RibbonImages.ductsizing16x16_light, RibbonImages.ductsizing32x32_dark, RibbonImages.ductsizing32x32_light));
				buttonData = CommandUtils.CreatePushBtnData(22278, "Pressure Drop Calculation", 22279, "Calculate the network pressure drop only", this.getCmdType("Welvidor.BelviLix.CExtDuctWorkPressureDropCalculationNew"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2018, buttonData, RibbonImages.network_pressure_count_16x16_dark, RibbonImages.network_pressure_count_16x16_light, RibbonImages.network_pressure_count_32x32_dark, RibbonImages.network_pressure_count_32x32_light));
				// The list reads Component Sizing, Sizing, Pressure Drop Calculation, Balancing,
				// Sound Calculation, Extended Flow Analysis, Space Sound Calculation, Errors and
				// Warnings.
				buttonData = CommandUtils.CreatePushBtnData(21066, "Balancing", 21068, "Start ductwork balancing", this.getCmdType("Welvidor.BelviLix.CExtDuctWorkBalancingNew"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2008, buttonData, RibbonImages.ductbalancing16x16_dark, RibbonImages.ductbalancing16x16_light, RibbonImages.ductbalancing32x32_dark, RibbonImages.ductbalancing32x32_light));
				buttonData = CommandUtils.CreatePushBtnData(21070, "Sound Calculation (design flow)", 21072, "Start ductwork sound calculation", this.getCmdType("Welvidor.BelviLix.CExtDuctWorkSoundCalcNew"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2009, buttonData, RibbonImages.soundcalculation16x16_dark, RibbonImages.soundcalculation16x16_light, RibbonImages.soundcalculation32x32_dark, RibbonImages.soundcalculation32x32_light));
				// Extended Flow Analysis and Space Sound Calculation use the two-image overload,
				// unlike the four-image entries above them.
				buttonData = CommandUtils.CreatePushBtnData(21136, "Extended Flow Analysis", 21138, "Start ductwork extended flow analysis", this.getCmdType("Welvidor.BelviLix.CExtDuctWorkFlowAnalysisNew"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2015, buttonData, RibbonImages.extendedFlowAnalysis_16x16, RibbonImages.extendedFlowAnalysis_32x32));
				buttonData = CommandUtils.CreatePushBtnData(21132, "Space Sound Calculation", 21134, "Start Space Sound Calculation", this.getCmdType("Welvidor.BelviLix.CExtSpaceSoundCalculation"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2010, buttonData, RibbonImages.room_sound_level_16, RibbonImages.room_sound_level_32));
				// Errors and Warnings is the last entry, bound to the ventilation variant
				// CExtErrorsAndWarningsVentilation.
				buttonData = CommandUtils.CreatePushBtnData(76001, "Errors and Warnings", 76002, "Show errors and warnings", this.getCmdType("Welvidor.BelviLix.CExtErrorsAndWarningsVentilation"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2030, buttonData, RibbonImages.cancel_16x16, RibbonImages.cancel_32x32));
				// The old-calculation pull-down ends the second group; the next separator follows.
				panel.addItem(compositeButton);
				// Everything after this separator belongs to the device and fitting group.
				panel.addSeparator();
				// Device connection opens the third group as a single button.
				buttonData = CommandUtils.CreatePushBtnData(21104, "Device connection", 21106, "Connection wizard for air terminals, cooling beams, fans and AHUs", this.getCmdType("Welvidor.BelviLix.CExtDuctConnection"));
				panel.addItem(new CRevRibbonButtonModel(2014, buttonData, RibbonImages.terminals_connect_16, RibbonImages.terminals_connect_32));
				// A split button again: the first sub item reuses ids 71728/71726 so the face
				// command is the create action.
				pulldownButtonData = CommandUtils.CreateSplitBtnData(CommandGroupId.CmdGenericDuctDistributionBox, 71728, "Distribution Box", 71726, "Create a generic distribution box");
				// The face label is "Distribution Box" on one line, while its first sub item
				// breaks it as "Distribution\nBox".
				compositeButton = new CRevRibbonCompositeButtonModel(71728, pulldownButtonData, RibbonImages.distribution_box_16x16, RibbonImages.distribution_box_32x32);
				buttonData = CommandUtils.CreatePushBtnData(71728, "Distribution\nBox", 71726, "Create a generic distribution box", this.getCmdType("Welvidor.BelviLix.CExtCreateGenericDistributionBox"));
				compositeButton.addSubItem(new CRevRibbonButtonModel(2023, buttonData, RibbonImages.distribution_box_update_16x16, RibbonImages.distribution_box_32x32));
				buttonData = CommandUtils.CreatePushBtnData(71730, "Update\nDistribution Box", 71732, "Update the connections of a generic distribution box", this.getCmdType("Welvidor.BelviLix.CExtUpdateGenericDistributionBox"));
				// Update Distribution Box is the second and last entry of this split, bound to
				// CExtUpdateGenericDistributionBox.
				compositeButton.addSubItem(new CRevRibbonButtonModel(2024, buttonData, RibbonImages.distribution_box_update_16x16, RibbonImages.distribution_box_update_32x32));
				// The distribution-box split goes right after Device connection.
				panel.addItem(compositeButton);
				// Generic AHU, Eccentric reducer and Plug follow as single items in that order;
				// Generic AHU uses 72402 for label and tooltip.
				buttonData = CommandUtils.CreatePushBtnData(72402, "Generic AHU", 72402, "Generic AHU", this.getCmdType("Welvidor.BelviLix.CExtGenericAHU"));
				panel.addItem(new CRevRibbonButtonModel(2027, buttonData, RibbonImages.air_conditioner_16x16, RibbonImages.air_conditioner_32x32));
				// Eccentric reducer binds to CExtSpecialReducer; its tooltip calls it a connection
				// wizard.
				buttonData = CommandUtils.CreatePushBtnData(21116, "Eccentric reducer", 21118, "Connection wizard for eccentric reducers", this.getCmdType("Welvidor.BelviLix.CExtSpecialReducer"));
				panel.addItem(new CRevRibbonButtonModel(2013, buttonData, RibbonImages.eccentric_reducer_16x16, RibbonImages.eccentric_reducer_32x32));
				// Plug pairs label id 29310 with tooltip id 29306; the two ids of a pair need not
				// ascend.
				buttonData = CommandUtils.CreatePushBtnData(29310, "Plug", 29306, "Add plug", this.getCmdType("Welvidor.BelviLix.CExtAddPlug"));
				panel.addItem(new CRevRibbonButtonModel(3007, buttonData, RibbonImages.plug16x16, RibbonImages.plug32x32));
				// The three buttons below are built into locals first because they are only added
				// together as one stacked item.
				buttonData = CommandUtils.CreatePushBtnData(71002, "Duct to\n Union", 71004, "Replace short round duct with union", this.getCmdType("Welvidor.BelviLix.CExtDuctToUnion"));
				// All three stack buttons use the four-image overload; Swap Connectors and Smart
				// Product Lock name their models through CommandId members, Duct to Union by the
				// bare number 2020.
				CRevRibbonButtonModel ductToUnionButton = new CRevRibbonButtonModel(2020, buttonData, RibbonImages.duct_to_union_16x16_dark, RibbonImages.duct_to_union_16x16_light, RibbonImages.duct_to_union_32x32_dark, RibbonImages.duct_to_union_32x32_light);
				buttonData = CommandUtils.CreatePushBtnData(71402, "Swap\n Connectors", 71404, "Swap fitting connectors", this.getCmdType("Welvidor.BelviLix.CExtSwapConnectors"));
				CRevRibbonButtonModel swapConnectorsButton = new CRevRibbonButtonModel(CommandId.SwapConnectors, buttonData, RibbonImages.swap_connectors_16x16_dark, RibbonImages.swap_connectors_16x16_light, RibbonImages.swap_connectors_32x32_dark, RibbonImages.swap_connectors_32x32_light);
				buttonData = CommandUtils.CreatePushBtnData(71406, "Smart\n Product Lock", 71408, "Select suitable fitting, rotate it according to gender type and lock it.", this.getCmdType("Welvidor.BelviLix.CExtSmartProductLock"));
				CRevRibbonButtonModel smartProductLockButton = new CRevRibbonButtonModel(CommandId.SmartProductLock, buttonData, RibbonImages.smart_product_lock_16x16_dark, RibbonImages.smart_product_lock_16x16_light, RibbonImages.smart_product_lock_32x32_dark, RibbonImages.smart_product_lock_32x32_light);
				// Top to bottom: Duct to Union, Swap Connectors, Smart Product Lock.
				panel.addItem(new CRevRibbonStackedItemModel(ductToUnionButton, swapConnectorsButton, smartProductLockButton));
				// The last group (export, numbering and production model) is stacked into one
				// column.
				panel.addSeparator();
				// The export button uses 66402 for label and tooltip and names its model
				// CommandId.Eklimax.
				buttonData = CommandUtils.CreatePushBtnData(66402, "eKlimax", 66402, "eKlimax", this.getCmdType("Welvidor.BelviLix.CExtEKlimaxExport"));
				CRevRibbonButtonModel eKlimaxButton = new CRevRibbonButtonModel(CommandId.Eklimax, buttonData, RibbonImages.eklimax_16x16, RibbonImages.eklimax_32x32);
				buttonData = CommandUtils.CreatePushBtnData(70602, "Part Numbering", 70604, "Part Numbering", this.getCmdType("Welvidor.BelviLix.CExtPartNumbering"));
				CRevRibbonButtonModel partNumberingButton = new CRevRibbonButtonModel(CommandId.PartNumbering, buttonData, RibbonImages.component_numbering_16x16_dark, RibbonImages.component_numbering_16x16_light, RibbonImages.component_numbering_32x32_dark, RibbonImages.component_numbering_32x32_light);
				// Production model updater binds to CExtDuctProductionModelUpdaterNew and keeps
				// the bare number 2011 beside two CommandId-named neighbours.
				buttonData = CommandUtils.CreatePushBtnData(40110, "Production model updater", 40112, "Change product dimensions to real product dimensions", this.getCmdType("Welvidor.BelviLix.CExtDuctProductionModelUpdaterNew"));
				CRevRibbonButtonModel productionModelButton = new CRevRibbonButtonModel(2011, buttonData, RibbonImages.productionModel16x16_dark, RibbonImages.productionModel16x16_light, RibbonImages.productionModel32x32_dark, RibbonImages.productionModel32x32_light);
				// Top to bottom: the export button, Part Numbering, Production model updater.
				panel.addItem(new CRevRibbonStackedItemModel(eKlimaxButton, partNumberingButton, productionModelButton));
				// Keeps this factory reachable until the panel is fully built, as in the other
				// templates.
				System.GC.KeepAlive(this);
				// The finished panel, left to right: duct split, duct-series pull-down and Install
				// Product; two calculation pull-downs; Device connection, distribution-box split,
				// Generic AHU, Eccentric reducer, Plug and a stack; then the last stack.
				return panel;
			}
		}

		/// <summary>
		/// Builds a small panel with two large buttons side by side, in call order.
		/// </summary>
		public CRevRibbonPanelTemplate ventilationSystemPanelTemplate
		{
			get
			{
				// Only buttonData is reused here; each button model is created inline inside its
				// addItem call.
				PushButtonData buttonData = null;
				CRevRibbonPanelTemplate panel = null;
				panel = new CRevRibbonPanelTemplate(CRevString.localStr(72602, "System Tools"));
				// Change System passes a bare model number, 1106, and System Type Manager a
				// CommandId member; both use the four-image overload.
				buttonData = CommandUtils.CreatePushBtnData(21108, "Change System", 21110, "Change system", this.getCmdType("Welvidor.BelviLix.CExtVentChangeSystem"));
				panel.addItem(new CRevRibbonButtonModel(1106, buttonData, RibbonImages.changesystemvent16x16_dark, RibbonImages.changesystemvent16x16_light, RibbonImages.changesystemvent32x32_dark, RibbonImages.changesystemvent32x32_light));
				// The label breaks after "System Type"; the tooltip repeats the words in lower
				// case.
				buttonData = CommandUtils.CreatePushBtnData(72604, "System Type\nManager", 72606, "System type manager", this.getCmdType("Welvidor.BelviLix.CExtVentSystemTypeManager"));
				panel.addItem(new CRevRibbonButtonModel(CommandId.SystemTypeManager, buttonData, RibbonImages.system_type_manager_16x16_dark, RibbonImages.system_type_manager_16x16_light, RibbonImages.system_type_manager_32x32_dark, RibbonImages.system_type_manager_32x32_light));
				// Keeps this factory reachable until both getCmdType calls above have finished.
				System.GC.KeepAlive(this);
				// Returns a two-item panel titled from resource 72602 with the fallback "System
				// Tools".
				return panel;
			}
		}
	}
}
