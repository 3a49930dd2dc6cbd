/*
 * Builds two Revit ribbon panel templates for electrical work: one with drawing, routing and
 * management tools, and one with linking and calculation tools. Each getter creates a new
 * CRevRibbonPanelTemplate on every read. For each dropdown group it asks CommandUtils for split or
 * pulldown button data, wraps that in a CRevRibbonCompositeButtonModel with icons, and appends
 * push-button models whose command comes from passing a full class name string to getCmdType.
 * Finished groups and single buttons go to the panel through addItem, alone or three at a time in
 * a CRevRibbonStackedItemModel, so the sequence of calls fixes the order of items in the panel and
 * in each dropdown. Scratch locals are reassigned throughout, so each button data object has to be
 * consumed before the next one is created.
 */
using System;
using System.Windows;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
public partial class CRevBelviLixRibbonPanelTemplateFactory
{
/*****************************************************************************/
/*                           Properties                                      */
/*****************************************************************************/
public CRevRibbonPanelTemplate electricalPanelTemplate
{
	// The getter builds a fresh panel on every read, so two reads give two separate template
	// objects and nothing is cached on the factory. The panel receives these items in order: the
	// cable tray group; a stack of the conduit, series and wire groups; three single buttons; a
	// stack of the DIALux group, the packet connection group and the symbol organizer button; and
	// finally the cable layout group.
	get
	{
	// Declarations to avoid IL-compiler garbage collection
	PulldownButtonData pullDownBtnData0 = null;
	// composite0 holds any group that is added alone rather than in a stack: the cable tray group
	// first and the cable layout group at the end.
	CRevRibbonCompositeButtonModel composite0 = null;
	// pushBtnData0 is reused for every push button in the getter. Each value goes to a button
	// model right after it is created and is then overwritten. Inserting a new CreatePushBtnData
	// call between a creation and its addSubItem or addItem would therefore attach the wrong data
	// to the earlier button.
	PushButtonData pushBtnData0 = null;
	// composite5 holds the DIALux group, which is built before composite4 and kept until both can
	// go into the same stack.
	CRevRibbonCompositeButtonModel composite5 = null;
	// panel0 collects every item added below and is the value the getter returns.
	CRevRibbonPanelTemplate panel0 = null;

	// composite1 to composite3 keep the conduit, series and wire groups as locals until all three
	// exist, because they are handed to the panel only together, in one stacked item.
	CRevRibbonCompositeButtonModel composite1 = null, composite2 = null,
	                               composite3 = null, composite4 = null;

	// button0 holds the symbol organizer button, which is built on its own and then placed as the
	// third member of a stack instead of being added directly.
	CRevRibbonButtonModel button0 = null;

		// The panel title comes from CRevString.localStr, using the ELECTRICAL_TOOLS_CONTEXT_TAB
		// id paired with an English text. The same id-plus-text pairing is used for every label
		// and tooltip below.
		panel0 = new CRevRibbonPanelTemplate(
		                CRevString.localStr(CRevString.id.ELECTRICAL_TOOLS_CONTEXT_TAB, "Electrical Tools"));

		// CreateSplitBtnData takes the command group id, the label id and text, then the tooltip
		// id and text. The variable is typed PulldownButtonData so it can hold what both
		// CreateSplitBtnData and, further down, CreatePullDownBtnData return; in the Revit API
		// SplitButtonData derives from PulldownButtonData.
		pullDownBtnData0 = CommandUtils.CreateSplitBtnData(CommandGroupId.CableTraySubMenu,
		                                                   CRevString.id.CABLE_TRAY,
		                                                   "Cable Tray",
		                                                   CRevString.id.DRAW_CABLE_TRAY,
		                                                   "Draw cable tray");
		// The composite model pairs the group data with a 16x16 and a 32x32 icon under the
		// CABLE_TRAY id. The first groups in this getter use this two-image overload, while later
		// groups pass dark and light variants of each size.
		composite0 = new CRevRibbonCompositeButtonModel(CRevString.id.CABLE_TRAY,
		                                                pullDownBtnData0,
		                                                QuateZo.RibbonImages.cable_tray_16x16,
		                                                QuateZo.RibbonImages.cable_tray_32x32);

		// The first entry repeats the group's own label, tooltip and icons, so the default item of
		// the split group looks like the group itself. CreatePushBtnData takes the label id and
		// text, the tooltip id and text, and then the command type found by getCmdType.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.CABLE_TRAY,
		                                              "Cable Tray",
		                                              CRevString.id.DRAW_CABLE_TRAY,
		                                              "Draw cable tray",
		                                              getCmdType("Welvidor.BelviLix.CExtCableTrayDrawing"));


		// A button model takes a CommandId, which is separate from the CRevString id used for the
		// label, plus the push data just created and the icons. addSubItem appends to the group,
		// so this becomes its first entry.
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.CABLE_TRAY_DRAWING,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.cable_tray_16x16,
		                                                QuateZo.RibbonImages.cable_tray_32x32));

		// The 3D route entry uses one string id for both label and tooltip, and the same English
		// text for both.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.DRAW_CABLE_TRAY_3D_ROUTE,
		                                              "3D Cable Tray",
		                                              CRevString.id.DRAW_CABLE_TRAY_3D_ROUTE,
		                                              "3D Cable Tray",
		                                              getCmdType("Welvidor.BelviLix.CExtCableTrayRoutingTool"));

		// Added second, after the plain drawing entry; its routing icons differ from the group
		// icon.
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.CABLE_TRAY_3D_ROUTE,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.routing_cable_tray_16x16,
		                                                QuateZo.RibbonImages.routing_cable_tray_32x32));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.DRAW_CABLE_TRAY_WITH_OPTIONS,
		                                              "Options",
		                                              49556,
		                                              "Draw cable tray with options dialog",
		                                              getCmdType("Welvidor.BelviLix.CExtCableTrayDrawingOptions"));

		// The options entry runs CExtCableTrayDrawingOptions, a different command class from the
		// plain drawing entry, and gets the cable tray settings icons.
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.CABLE_TRAY_OPTIONS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.cable_tray_settings_16x16,
		                                                QuateZo.RibbonImages.cable_tray_settings_32x32));

		// Show and hide rise arrows are two separate commands, each with its own class, rather
		// than one toggle. Both sit in the cable tray group after the options entry.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.RIMS_SHOW_RISE_ARROWS_OPT,
		                                              "Show Rise Arrows",
		                                              CRevString.id.RIMS_SHOW_RISE_ARROWS_TIP,
		                                              "Show cable tray rise arrows",
		                                              getCmdType("Welvidor.BelviLix.CExtShowRiseArrows"));

		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.SHOW_RISE_ARROWS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.show_rise_arrow_16x16,
		                                                QuateZo.RibbonImages.show_rise_arrow_32x32));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.RIMS_HIDE_RISE_ARROWS_OPT,
		                                              "Hide Rise Arrows",
		                                              CRevString.id.RIMS_HIDE_RISE_ARROWS_TIP,
		                                              "Hide cable tray rise arrows",
		                                              getCmdType("Welvidor.BelviLix.CExtHideRiseArrows"));

		// Last of the five entries in the cable tray group; the five addSubItem calls hand them to
		// the group in this order.
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.HIDE_RISE_ARROWS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.hide_rise_arrow_16x16,
		                                                QuateZo.RibbonImages.hide_rise_arrow_32x32));

		// The cable tray group is the first item handed to the panel and is added on its own, not
		// in a stack. composite0 is reassigned later for the cable layout group, which does not
		// alter what this call received, because only the local variable changes afterwards.
		panel0.addItem(composite0);

		// The conduit group starts here. Overwriting pullDownBtnData0 does not change what
		// composite0's constructor was given earlier, since only the local variable is reassigned.
		pullDownBtnData0 = CommandUtils.CreateSplitBtnData(CommandGroupId.ConduitSubMenu,
		                                                   CRevString.id.CONDUIT,
		                                                   "Conduit",
		                                                   CRevString.id.DRAW_CONDUIT,
		                                                   "Draw conduit");

		// The conduit composite uses the two-image overload, with the same icons as its default
		// entry below.
		composite1 = new CRevRibbonCompositeButtonModel(CRevString.id.CONDUIT,
		                                                pullDownBtnData0,
		                                                QuateZo.RibbonImages.conduit_16x16,
		                                                QuateZo.RibbonImages.conduit_32x32);

		// As in the cable tray group, the default entry repeats the group label, tooltip and
		// icons, and runs CExtConduitDrawing.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.CONDUIT,
		                                              "Conduit",
		                                              CRevString.id.DRAW_CONDUIT,
		                                              "Draw conduit",
		                                              getCmdType("Welvidor.BelviLix.CExtConduitDrawing"));

		composite1.addSubItem(new CRevRibbonButtonModel(CommandId.CONDUIT_DRAWING,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.conduit_16x16,
		                                                QuateZo.RibbonImages.conduit_32x32));

		// Same pattern as the 3D cable tray entry, with one id for label and tooltip, but it runs
		// the conduit routing command class.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.DRAW_CONDUIT_3D_ROUTE,
		                                              "3D Conduit",
		                                              CRevString.id.DRAW_CONDUIT_3D_ROUTE,
		                                              "3D Conduit",
		                                              getCmdType("Welvidor.BelviLix.CExtConduitRoutingTool"));

		composite1.addSubItem(new CRevRibbonButtonModel(CommandId.CONDUIT_3D_ROUTE,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.routing_conduit_16x16,
		                                                QuateZo.RibbonImages.routing_conduit_32x32));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.DRAW_CONDUIT_WITH_OPTIONS,
		                                              "Options",
		                                              49558,
		                                              "Draw conduit with options dialog",
		                                              getCmdType("Welvidor.BelviLix.CExtConduitDrawingOptions"));

		// The conduit options entry runs a separate class from the plain conduit drawing entry and
		// uses the conduit settings icons.
		composite1.addSubItem(new CRevRibbonButtonModel(CommandId.CONDUIT_OPTIONS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.conduit_settings_16x16,
		                                                QuateZo.RibbonImages.conduit_settings_32x32));

		// Cable packet drawing is placed in the conduit group, with DBOX_DRAW_PACKET ids for its
		// label and DBOX_DRAW_PACKET_TOOLTIP for its tooltip, and runs CExtCablePacketRoute.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.DBOX_DRAW_PACKET,
		                                                  "Draw Cable Packet",
		                                                  CRevString.id.DBOX_DRAW_PACKET_TOOLTIP,
		                                                  "Draw cable packet",
		                                                  getCmdType("Welvidor.BelviLix.CExtCablePacketRoute"));

		composite1.addSubItem(new CRevRibbonButtonModel(CommandId.DRAW_CABLE_PACKET,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.draw_packet_16x16,
		                                                QuateZo.RibbonImages.draw_packet_32x32));


		// Manage back boxes, hide conduit and unhide conduit each pass one string id as both the
		// label id and the tooltip id, with matching English texts.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.RIMS_MANAGE_BACKBOX_BTN,
		                                              "Manage Back Boxes",
		                                              CRevString.id.RIMS_MANAGE_BACKBOX_BTN,
		                                              "Manage Back Boxes",
		                                              getCmdType("Welvidor.BelviLix.CExtManageBackBoxes"));

		composite1.addSubItem(new CRevRibbonButtonModel(CommandId.MANAGE_BACKBOXES,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.Manage_back_boxes_16x16,
		                                                QuateZo.RibbonImages.Manage_back_boxes_32x32));

		// Hide and unhide conduit are separate commands with matching hide and unhide line icons.
		// They are the last two of the seven entries in the conduit group.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.RIMS_HIDE_CONDUIT_OPT,
		                                              "Hide Conduit",
		                                              CRevString.id.RIMS_HIDE_CONDUIT_OPT,
		                                              "Hide Conduit",
		                                              getCmdType("Welvidor.BelviLix.CExtHideConduit"));
		composite1.addSubItem(new CRevRibbonButtonModel(CommandId.HIDE_CONDUIT,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.hide_line_16x16,
		                                                QuateZo.RibbonImages.hide_line_32x32));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.RIMS_UNHIDE_CONDUIT_OPT,
		                                              "Unhide Conduit",
		                                              CRevString.id.RIMS_UNHIDE_CONDUIT_OPT,
		                                              "Unhide Conduit",
		                                              getCmdType("Welvidor.BelviLix.CExtUnhideConduit"));

		composite1.addSubItem(new CRevRibbonButtonModel(CommandId.UNHIDE_CONDUIT,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.unhide_line_16x16,
		                                                QuateZo.RibbonImages.unhide_line_32x32));

		// The cable tray series group starts here; the newline in its label puts the text on two
		// lines. composite1 is still not added to the panel, because it goes into the stack
		// further down together with this group and the wire group.
		pullDownBtnData0 = CommandUtils.CreateSplitBtnData(CommandGroupId.CableTraySeriesSubMenu,
		                                                   CRevString.id.CABLE_TRAY_SERIES,
		                                                   "Cable Tray\nSeries",
		                                                   CRevString.id.CONTEXT_CREATE_CABLE_TRAY_SERIES,
		                                                   "Create cable tray series");

		composite2 = new CRevRibbonCompositeButtonModel(CRevString.id.CABLE_TRAY_SERIES,
		                                                pullDownBtnData0,
		                                                QuateZo.RibbonImages.cabletrayseries16x16,
		                                                QuateZo.RibbonImages.cabletrayseries32x32);
		// The default series entry repeats the group label and icons and shares its tooltip id,
		// CONTEXT_CREATE_CABLE_TRAY_SERIES.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.CABLE_TRAY_SERIES,
		                                              "Cable Tray\nSeries",
		                                              CRevString.id.CONTEXT_CREATE_CABLE_TRAY_SERIES,
		                                              "Create cable tray series to project",
		                                              getCmdType("Welvidor.BelviLix.CExtCableTrays"));

		// The default series entry runs CExtCableTrays under CommandId.CABLE_TRAYS.
		composite2.addSubItem(new CRevRibbonButtonModel(CommandId.CABLE_TRAYS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.cabletrayseries16x16,
		                                                QuateZo.RibbonImages.cabletrayseries32x32));

		// The conduit series command is placed inside the cable tray series group as its second
		// entry, with its own conduit series icons.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.CONDUIT_SERIES,
		                                              "Conduit\nSeries",
		                                              CRevString.id.CONTEXT_CREATE_CONDUIT_SERIES,
		                                              "Create conduit series to project",
		                                              getCmdType("Welvidor.BelviLix.CExtConduits"));

		composite2.addSubItem(new CRevRibbonButtonModel(CommandId.CONDUITS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.conduitseries16x16,
		                                                QuateZo.RibbonImages.conduitseries32x32));


		// The wire group becomes the third member of the later stack. The wire group and its
		// entries use the four-image overloads.
		pullDownBtnData0 = CommandUtils.CreateSplitBtnData(CommandGroupId.Wire,
		                                                  CRevString.id.WIRE,
		                                                  "Wire",
		                                                  CRevString.id.CONTEXT_DRAW_WIRE,
		                                                  "Draw wire");

		// The four-image overload takes the 16x16 dark, 16x16 light, 32x32 dark and 32x32 light
		// images in that order, and every four-image call in this class keeps that order.
		composite3 = new CRevRibbonCompositeButtonModel(CRevString.id.WIRE,
		                                              pullDownBtnData0,
		                                              QuateZo.RibbonImages.drawwire16x16_dark,
		                                              QuateZo.RibbonImages.drawwire16x16_light,
		                                              QuateZo.RibbonImages.drawwire32x32_dark,
		                                              QuateZo.RibbonImages.drawwire32x32_light);

		// The default wire entry repeats the group label, tooltip and all four icons, and runs
		// CExtDrawWire.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.WIRE,
		                                              "Wire",
		                                              CRevString.id.CONTEXT_DRAW_WIRE,
		                                              "Draw wire",
		                                              getCmdType("Welvidor.BelviLix.CExtDrawWire"));
																									
		// The button model's four-image overload takes the images in the same dark and light order
		// as the composite.
		composite3.addSubItem(new CRevRibbonButtonModel(CommandId.WIRE,
		                                              pushBtnData0,
		                                              QuateZo.RibbonImages.drawwire16x16_dark,
		                                              QuateZo.RibbonImages.drawwire16x16_light,
		                                              QuateZo.RibbonImages.drawwire32x32_dark,
		                                              QuateZo.RibbonImages.drawwire32x32_light));


		// The label holds a newline followed by a space, so it appears on two lines. Unlike the
		// default wire entry, its tooltip id differs from its label id.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.WIRE_TYPE_MANAGEMENT_FUNCTIONS,
		                                              "Wire Type\n Management",
		                                              CRevString.id.WIRE_TYPE_MANAGEMENT_TIP,
		                                              "Wire Type Management",
		                                              getCmdType("Welvidor.BelviLix.CExtWireTypeManagement"));
		// Wire type management gets its own four WireManagement icons and is the second and last
		// entry of the wire group.
		composite3.addSubItem(new CRevRibbonButtonModel(CommandId.WIRE_MANAGEMENT,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.WireManagement_16x16_dark,
		                                                QuateZo.RibbonImages.WireManagement_16x16_light,
		                                                QuateZo.RibbonImages.WireManagement_32x32_dark,
		                                                QuateZo.RibbonImages.WireManagement_32x32_light));

		// The three groups go into one stacked item in the order conduit, series, wire. A stack on
		// a Revit ribbon panel holds two or three items, so a fourth group would not fit this
		// stack.
		panel0.addItem(new CRevRibbonStackedItemModel(composite1, composite2, composite3));

		// The command class for product install sits in the Welvidor.BelviLix.Install namespace,
		// so its full name string differs in form from the others. All these names are plain
		// string literals, so the compiler does not catch a renamed or moved command class.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.INSTALL_PRODUCT,
		                                              "Install\nProduct",
		                                              CRevString.id.INSTALL_PRODUCT_TIP,
		                                              "Install Product",
		                                              getCmdType("Welvidor.BelviLix.Install.CExtElectricalProductInstall"));

		// Install product is added to the panel as a single button with two icons, right after the
		// stack.
		panel0.addItem(new CRevRibbonButtonModel(CommandId.INSTALL_PRODUCT,
		                                         pushBtnData0,
		                                         QuateZo.RibbonImages.select_product_1_16x16,
		                                         QuateZo.RibbonImages.select_product_1_32x32));

		// Connections to mechanical is the second single button and runs CExtManageElecConnNodes.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.RIMS_MANAGE_ELECTRICAL_TO_MECHANICAL,
		                                              "Connections\nto Mechanical",
		                                              CRevString.id.RIMS_MANAGE_ELECTRICAL_TO_MECHANICAL_TOOLTIP,
		                                              "Connections to Mechanical",
		                                              getCmdType("Welvidor.BelviLix.CExtManageElecConnNodes"));

		panel0.addItem(new CRevRibbonButtonModel(CommandId.ELECTRICAL_CONNECTIONSNODES,
		                                         pushBtnData0,
		                                         QuateZo.RibbonImages.connection_node_16,
		                                         QuateZo.RibbonImages.connection_node_32));

		// Border arrow is the third single button. Unlike the two before it, it passes dark and
		// light icons in both sizes.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.PANEL_BORDER_ARROW,
		                                              "Border\n Arrow",
		                                              CRevString.id.PANEL_BORDER_ARROW_TIP,
		                                              "Panel border arrow",
		                                              getCmdType("Welvidor.BelviLix.CExtPanelBorderArrows"));

		panel0.addItem(new CRevRibbonButtonModel(CommandId.PANEL_BORDER_ARROWS,
		                                         pushBtnData0,
		                                         QuateZo.RibbonImages.panel_border_arrow_16x16_dark,
		                                         QuateZo.RibbonImages.panel_border_arrow_16x16_light,
		                                         QuateZo.RibbonImages.panel_border_arrow_32x32_dark,
		                                         QuateZo.RibbonImages.panel_border_arrow_32x32_light));

		// DIALux uses CreatePullDownBtnData instead of the split variant, with the same five kinds
		// of arguments. In Revit a pulldown button only opens its list, while a split button also
		// runs its current entry when clicked. Neither of the two DIALux entries repeats the group
		// label.
		pullDownBtnData0 = CommandUtils.CreatePullDownBtnData(CommandGroupId.Dialux, CRevString.id.DIALUX,
		                                             "DIALux",
		                                             CRevString.id.DIALUX_CMDS,
		                                             "DIALux tools");
		// The DIALux composite takes four images for the list button itself; its entries use their
		// own export and import icons.
		composite5 = new CRevRibbonCompositeButtonModel(CRevString.id.DIALUX,
		                                                pullDownBtnData0,
		                                                QuateZo.RibbonImages.dialux16x16_dark,
		                                                QuateZo.RibbonImages.dialux16x16_light,
		                                                QuateZo.RibbonImages.dialux32x32_dark,
		                                                QuateZo.RibbonImages.dialux32x32_light);
		// The tooltip text describes exporting spaces to an STF file; the entry runs
		// CExtDialuxExport.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.EXPORT_TO_DIALUX,
		                                              "Export to DIALux",
		                                              CRevString.id.EXPORT_TO_DIALUX_TIP,
		                                              "Export spaces to STF file",
		                                              getCmdType("Welvidor.BelviLix.CExtDialuxExport"));

		composite5.addSubItem(new CRevRibbonButtonModel(CommandId.DIALUX_EXPORT,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.dialuxExport16x16_dark,
		                                                QuateZo.RibbonImages.dialuxExport16x16_light,
		                                                QuateZo.RibbonImages.dialuxExport32x32_dark,
		                                                QuateZo.RibbonImages.dialuxExport32x32_light));

		// The import entry pairs with the export entry. Its tooltip text describes importing from
		// an STF file, and it runs CExtDialuxImport.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.IMPORT_FROM_DIALUX,
		                                              "Import from DIALux",
		                                              CRevString.id.IMPORT_FROM_DIALUX_TIP,
		                                              "Import luminaries from STF file",
		                                              getCmdType("Welvidor.BelviLix.CExtDialuxImport"));

		composite5.addSubItem(new CRevRibbonButtonModel(CommandId.DIALUX_IMPORT,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.dialuxImport16x16_dark,
		                                                QuateZo.RibbonImages.dialuxImport16x16_light,
		                                                QuateZo.RibbonImages.dialuxImport32x32_dark,
		                                                QuateZo.RibbonImages.dialuxImport32x32_light));

		// The packet connections split group is built after the DIALux group but placed second in
		// the stack. According to its tooltip text, its default entry creates a logical connection
		// between a cable packet and an element in a circuit.
		pullDownBtnData0 = CommandUtils.CreateSplitBtnData(CommandGroupId.PacketConnectionSubMenu,
		                                                   CRevString.id.PACKET_CIRCUIT_CONNECTIONS,
		                                                   "Packet Connections",
		                                                   CRevString.id.CONTEXT_CABLE_PACKET_CONNECTION,
		                                                   "Create logical connection between cable packet and element in circuit");
		// The packet connections composite takes four icons, which its default entry repeats.
		composite4 = new CRevRibbonCompositeButtonModel(CRevString.id.PACKET_CIRCUIT_CONNECTIONS,
		                                                pullDownBtnData0,
		                                                QuateZo.RibbonImages.create_packet_connections_16x16_dark,
		                                                QuateZo.RibbonImages.create_packet_connections_16x16_light,
		                                                QuateZo.RibbonImages.create_packet_connections_32x32_dark,
		                                                QuateZo.RibbonImages.create_packet_connections_32x32_light);

		// The default entry repeats the label, tooltip id and text of the group and runs
		// CExtCreateCablePacketConnection.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.PACKET_CIRCUIT_CONNECTIONS,
		                                              "Packet Connections",
		                                              CRevString.id.CONTEXT_CABLE_PACKET_CONNECTION,
		                                              "Create logical connection between cable packet and element in circuit",
		                                              getCmdType("Welvidor.BelviLix.CExtCreateCablePacketConnection"));
		

		composite4.addSubItem(new CRevRibbonButtonModel(CommandId.PACKET_CIRCUIT_CONNECTIONS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.create_packet_connections_16x16_dark,
		                                                QuateZo.RibbonImages.create_packet_connections_16x16_light,
		                                                QuateZo.RibbonImages.create_packet_connections_32x32_dark,
		                                                QuateZo.RibbonImages.create_packet_connections_32x32_light));

		// Show and hide connections follow as separate commands with their own show and hide
		// icons, giving this group three entries.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.SHOW_PACKET_CIRCUIT_CONNECTIONS,
		                                              "Show Connections",
		                                              CRevString.id.SHOW_PACKET_CIRCUIT_CONNECTIONS_TIP,
		                                              "Show logical connections between cable packets and elements in circuit",
		                                              getCmdType("Welvidor.BelviLix.CExtShowCablePacketConnection"));
		composite4.addSubItem(new CRevRibbonButtonModel(CommandId.PACKET_CIRCUIT_CONNECTIONS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.show_packet_connections_16x16_dark,
		                                                QuateZo.RibbonImages.show_packet_connections_16x16_light,
		                                                QuateZo.RibbonImages.show_packet_connections_32x32_dark,
		                                                QuateZo.RibbonImages.show_packet_connections_32x32_light));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.HIDE_PACKET_CIRCUIT_CONNECTIONS,
		                                              "Hide Connections",
		                                              CRevString.id.HIDE_PACKET_CIRCUIT_CONNECTIONS_TIP,
		                                              "Hide logical connections between cable packets and elements in circuit",
		                                              getCmdType("Welvidor.BelviLix.CExtHideCablePacketConnection"));
		composite4.addSubItem(new CRevRibbonButtonModel(CommandId.HIDE_PACKET_CIRCUIT_CONNECTIONS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.hide_packet_connections_16x16_dark,
		                                                QuateZo.RibbonImages.hide_packet_connections_16x16_light,
		                                                QuateZo.RibbonImages.hide_packet_connections_32x32_dark,
		                                                QuateZo.RibbonImages.hide_packet_connections_32x32_light));

		// Symbol organizer is not added here. Its button model is kept in button0 so that it can
		// be the third member of the next stack.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.SYMBOL_ORGANIZER,
		                                              "Symbol\nOrganizer",
		                                              CRevString.id.SYMBOL_ORGANIZER_TIP,
		                                              "Symbol Organizer",
		                                              getCmdType("Welvidor.BelviLix.CExtSymbolOrganizer"));

		button0 = new CRevRibbonButtonModel(CommandId.SYMBOL_ORGANIZER,
		                                     pushBtnData0,
		                                     QuateZo.RibbonImages.symbol_organizer_16_dark,
		                                     QuateZo.RibbonImages.symbol_organizer_16_light,
		                                     QuateZo.RibbonImages.symbol_organizer_32_dark,
		                                     QuateZo.RibbonImages.symbol_organizer_32_light);

			// The stack order is the DIALux group, the packet connections group, then the symbol
			// organizer button, so one stack here mixes dropdown groups and a plain button.
			panel0.addItem(new CRevRibbonStackedItemModel(
	                     		composite5,
	                     		composite4,
	                     		button0));

		// The cable layout group starts here, and composite0 now refers to a new composite. The
		// cable tray group handed to the panel earlier is not touched by this reassignment.
		pullDownBtnData0 = CommandUtils.CreateSplitBtnData(CommandGroupId.CableLayoutSubMenu,
												CRevString.id.CABLE_LAYOUT,
                                                "Cable Layout",
                                                CRevString.id.CONTEXT_CABLE_LAYOUT,
                                                "Cable Layout");
		// The cable layout composite uses its own cable_layout icons in four variants, which the
		// default entry repeats.
		composite0 = new CRevRibbonCompositeButtonModel(CRevString.id.CABLE_LAYOUT,
		                                                     pullDownBtnData0,
		                                                     QuateZo.RibbonImages.cable_layout_16x16_dark,
		                                                     QuateZo.RibbonImages.cable_layout_16x16_light,
		                                                     QuateZo.RibbonImages.cable_layout_32x32_dark,
		                                                     QuateZo.RibbonImages.cable_layout_32x32_light);

		// The default entry runs CExtCableTrayFilling under the cable layout label and tooltip
		// ids.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.CABLE_LAYOUT,
		                                               "Cable Layout",
		                                               CRevString.id.CONTEXT_CABLE_LAYOUT,
		                                               "Cable Layout",
		                                               getCmdType("Welvidor.BelviLix.CExtCableTrayFilling"));

		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.CABLE_LAYOUT,
		                                                     pushBtnData0,
		                                                     QuateZo.RibbonImages.cable_layout_16x16_dark,
		                                                     QuateZo.RibbonImages.cable_layout_16x16_light,
		                                                     QuateZo.RibbonImages.cable_layout_32x32_dark,
		                                                     QuateZo.RibbonImages.cable_layout_32x32_light));


		// Edit, update, show and hide entries follow, each with its own CommandId, tooltip id,
		// icons and command class, so the group ends with five entries.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.EDIT_CABLE_LAYOUT,
		                                               "Edit\nCable Layout",
		                                               CRevString.id.EDIT_CABLE_LAYOUT_TIP,
		                                               "Edit Cable Layout",
		                                               getCmdType("Welvidor.BelviLix.CExtEditCableTrayFilling"));
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.EDIT_CABLE_LAYOUT,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.cable_layout_edit_16x16_dark,
		                                                QuateZo.RibbonImages.cable_layout_edit_16x16_light,
		                                                QuateZo.RibbonImages.cable_layout_edit_32x32_dark,
		                                                QuateZo.RibbonImages.cable_layout_edit_32x32_light));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.UPDATE_CABLE_LAYOUT,
		                                               "Update\nCable Layout",
		                                               CRevString.id.UPDATE_CABLE_LAYOUT_TIP,
		                                               "Update Cable Layout",
		                                               getCmdType("Welvidor.BelviLix.CExtUpdateCableTrayFilling"));
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.UPDATE_CABLE_LAYOUT,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.cable_layout_update_16x16_dark,
		                                                QuateZo.RibbonImages.cable_layout_update_16x16_light,
		                                                QuateZo.RibbonImages.cable_layout_update_32x32_dark,
		                                                QuateZo.RibbonImages.cable_layout_update_32x32_light));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.SHOW_CABLE_LAYOUT_CONNECTIONS,
		                                               "Show Cable\nLayout Connections",
		                                               CRevString.id.SHOW_CABLE_LAYOUT_CONNECTIONS_TIP,
		                                               "Show Cable Layout Connections",
		                                               getCmdType("Welvidor.BelviLix.CExtShowCableLayoutConnections"));
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.SHOW_CABLE_LAYOUT_CONNECTIONS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.cable_layout_show_16x16_dark,
		                                                QuateZo.RibbonImages.cable_layout_show_16x16_light,
		                                                QuateZo.RibbonImages.cable_layout_show_32x32_dark,
		                                                QuateZo.RibbonImages.cable_layout_show_32x32_light));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.HIDE_CABLE_LAYOUT_CONNECTIONS,
		                                               "Hide Cable\nLayout Connections",
		                                               CRevString.id.HIDE_CABLE_LAYOUT_CONNECTIONS_TIP,
		                                               "Hide Cable Layout Connections",
		                                               getCmdType("Welvidor.BelviLix.CExtHideCableLayoutConnections"));
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.HIDE_CABLE_LAYOUT_CONNECTIONS,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.cable_layout_hide_16x16_dark,
		                                                QuateZo.RibbonImages.cable_layout_hide_16x16_light,
		                                                QuateZo.RibbonImages.cable_layout_hide_32x32_dark,
		                                                QuateZo.RibbonImages.cable_layout_hide_32x32_light));

		// Cable layout is the last item handed to the panel and is added alone.
		panel0.addItem(composite0);

		// GC.KeepAlive(this) makes the factory instance count as reachable up to this call, so it
		// cannot be collected while the getter is still building the panel.
		GC.KeepAlive(this);

		// The caller receives the panel with every item already added; the getter keeps no other
		// reference to it.
		return panel0;
		}
}

/// <summary>
/// Builds the calculations panel the same way as the electrical tools panel: two split groups are
/// added one after the other, with no stacks and no single buttons. Each read builds a new
/// template.
/// </summary>
public CRevRibbonPanelTemplate electricalCalcPanelTemplate
{
	// composite0 serves both groups. The first group is handed to the panel before the variable is
	// pointed at the second.
	get
	{
		// Declarations to avoid IL-compiler garbage collection
		PulldownButtonData pullDownBtnData0 = null;
		CRevRibbonCompositeButtonModel composite0 = null;
		PushButtonData pushBtnData0 = null;
		CRevRibbonPanelTemplate panel0 = null;

		// The panel title uses the ELECTRICAL_CALC_CONTEXT_TAB string id paired with the English
		// text Calculations.
		panel0 = new CRevRibbonPanelTemplate(
		                CRevString.localStr(CRevString.id.ELECTRICAL_CALC_CONTEXT_TAB, "Calculations"));

		// The first group links spaces to switchboards; the newline in its label puts the text on
		// two lines.
		pullDownBtnData0 = CommandUtils.CreateSplitBtnData(CommandGroupId.DistributionSubMenu,
		                                                   CRevString.id.DISTRIBUTION,
		                                                   "Link\nSpaces",
		                                                   CRevString.id.DISTRIBUTION_TIP,
		                                                   "Link spaces to switchboard");
		// The link spaces composite takes the four switchboard linking icons in dark and light
		// variants.
		composite0 = new CRevRibbonCompositeButtonModel(CRevString.id.DISTRIBUTION,
		                                                pullDownBtnData0,
		                                                QuateZo.RibbonImages.link_spaces_switchboard_16x16_dark,
		                                                QuateZo.RibbonImages.link_spaces_switchboard_16x16_light,
		                                                QuateZo.RibbonImages.link_spaces_switchboard_32x32_dark,
		                                                QuateZo.RibbonImages.link_spaces_switchboard_32x32_light);

		// The default entry repeats the group label, tooltip and icons, and runs
		// CExtLinkSpacesToSwitchboards.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.DISTRIBUTION,
		                                              "Link\nSpaces",
		                                              CRevString.id.DISTRIBUTION_TIP,
		                                              "Link spaces to switchboard",
		                                              getCmdType("Welvidor.BelviLix.CExtLinkSpacesToSwitchboards"));

		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.LINK_SPACES,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.link_spaces_switchboard_16x16_dark,
		                                                QuateZo.RibbonImages.link_spaces_switchboard_16x16_light,
		                                                QuateZo.RibbonImages.link_spaces_switchboard_32x32_dark,
		                                                QuateZo.RibbonImages.link_spaces_switchboard_32x32_light));

		// The update power entry uses DISTRIBUTION_RESET ids for its label and tooltip, runs
		// CExtUpdatePowerDataFromSpaces, and its tooltip text describes updating power data from
		// spaces to switchboards.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.DISTRIBUTION_RESET,
		                                              "Update\nPower",
		                                              CRevString.id.DISTRIBUTION_RESET_TIP,
		                                              "Update power data from spaces to switchboards",
		                                              getCmdType("Welvidor.BelviLix.CExtUpdatePowerDataFromSpaces"));

		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.UPDATE_POWER,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.update_switchboard_data_16x16_dark,
		                                                QuateZo.RibbonImages.update_switchboard_data_16x16_light,
		                                                QuateZo.RibbonImages.update_switchboard_data_32x32_dark,
		                                                QuateZo.RibbonImages.update_switchboard_data_32x32_light));

		// Unlink spaces is the third entry, the counterpart of the link entry, with its own unlink
		// icons and command class.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.UNLINK_SPACES,
		                                              "Unlink\nSpaces",
		                                              CRevString.id.UNLINK_SPACES_TIP,
		                                              "Unlink spaces from switchboards",
		                                              getCmdType("Welvidor.BelviLix.CExtUnlinkSpacesToSwitchboards"));

		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.UNLINK_SPACES,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.unlink_spaces_switchboard_16x16_dark,
		                                                QuateZo.RibbonImages.unlink_spaces_switchboard_16x16_light,
		                                                QuateZo.RibbonImages.unlink_spaces_switchboard_32x32_dark,
		                                                QuateZo.RibbonImages.unlink_spaces_switchboard_32x32_light));

		// The distribution group is the first item handed to the calculations panel.
		panel0.addItem(composite0);

		// The calculation group is second; composite0 is pointed at it only after the distribution
		// group has been added.
		pullDownBtnData0 = CommandUtils.CreateSplitBtnData(CommandGroupId.CalculationSubMenu,
		                                                   CRevString.id.CALCULATION,
		                                                   "Electrical\nCalculations",
		                                                   CRevString.id.CALCULATION_TIP,
		                                                   "Electrical Calculations");
		composite0 = new CRevRibbonCompositeButtonModel(CRevString.id.CALCULATION,
		                                                pullDownBtnData0,
		                                                QuateZo.RibbonImages.electrical_calculations_16x16_dark,
		                                                QuateZo.RibbonImages.electrical_calculations_16x16_light,
		                                                QuateZo.RibbonImages.electrical_calculations_32x32_dark,
		                                                QuateZo.RibbonImages.electrical_calculations_32x32_light);

		// The default entry runs CExtElectricalCalculationWithCircuits under the group label and
		// icons.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.CALCULATION,
		                                              "Electrical\nCalculations",
		                                              CRevString.id.CALCULATION_TIP,
		                                              "Electrical Calculations",
		                                              getCmdType("Welvidor.BelviLix.CExtElectricalCalculationWithCircuits"));
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.ELEC_CALCULATION,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.electrical_calculations_16x16_dark,
		                                                QuateZo.RibbonImages.electrical_calculations_16x16_light,
		                                                QuateZo.RibbonImages.electrical_calculations_32x32_dark,
		                                                QuateZo.RibbonImages.electrical_calculations_32x32_light));

		// Distribution calculations, export network and import network follow in that order,
		// making four entries. Export and import use the EXPORT_NETWORK and IMPORT_NETWORK string
		// ids with TOOLTIP-suffixed tooltip ids.
		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.DISTRIBUTION_CALCULATION,
		                                              "Distribution\nCalculations",
		                                              CRevString.id.DISTRIBUTION_CALCULATION_TIP,
		                                              "Distribution Calculations",
		                                              getCmdType("Welvidor.BelviLix.CExtElectricalDistributionCalculation"));
		// Distribution calculations use their own distribution icons rather than the group icons.
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.ELEC_DIST_CALCULATION,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.electrical_distribution_calculations_16x16_dark,
		                                                QuateZo.RibbonImages.electrical_distribution_calculations_16x16_light,
		                                                QuateZo.RibbonImages.electrical_distribution_calculations_32x32_dark,
		                                                QuateZo.RibbonImages.electrical_distribution_calculations_32x32_light));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.EXPORT_NETWORK,
		                                              "Export\nNetwork",
		                                              CRevString.id.EXPORT_NETWORK_TOOLTIP,
		                                              "Export Electrical Network",
		                                              getCmdType("Welvidor.BelviLix.CExtExportElectricalNetwork"));
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.ELEC_DIST_CALCULATION,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.export_electrical_calculations_16x16_dark,
		                                                QuateZo.RibbonImages.export_electrical_calculations_16x16_light,
		                                                QuateZo.RibbonImages.export_electrical_calculations_32x32_dark,
		                                                QuateZo.RibbonImages.export_electrical_calculations_32x32_light));

		pushBtnData0 = CommandUtils.CreatePushBtnData(CRevString.id.IMPORT_NETWORK,
		                                              "Import\nNetwork",
		                                              CRevString.id.IMPORT_NETWORK_TOOLTIP,
		                                              "Import Electrical Network",
		                                              getCmdType("Welvidor.BelviLix.CExtImportElectricalNetwork"));
		composite0.addSubItem(new CRevRibbonButtonModel(CommandId.ELEC_DIST_CALCULATION,
		                                                pushBtnData0,
		                                                QuateZo.RibbonImages.import_electrical_calculations_16x16_dark,
		                                                QuateZo.RibbonImages.import_electrical_calculations_16x16_light,
		                                                QuateZo.RibbonImages.import_electrical_calculations_32x32_dark,
		                                                QuateZo.RibbonImages.import_electrical_calculations_32x32_light));

		// The calculation group is added last, after all four of its entries are in place.
		panel0.addItem(composite0);
		
		// The same KeepAlive as in the other getter, keeping the factory reachable until the panel
		// is complete.
		GC.KeepAlive(this);

		return panel0;
	}
}
}
}
