/*
 * Builds the ribbon panel templates for the schematic tools, one read-only property per panel,
 * plus a helper that locates an external connector assembly. Each getter creates a new
 * CRevRibbonPanelTemplate on every access, fills it with button models in a fixed sequence and
 * returns it, so repeated reads never share item objects. Every button pairs PushButtonData from
 * CommandUtils with a command id and icons, and names its command class by a full type-name string
 * handed to getCmdType. The private helper resolves the assembly path from the registry or a fixed
 * default, then records whether that file exists.
 */
using System;
using System.IO;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
	public partial class CRevBelviLixRibbonPanelTemplateFactory
	{
		/// <summary>
		/// Builds the general panel with two buttons, one for dataset settings and one for
		/// schematic settings. Labels and tooltips are passed as a number followed by English
		/// fallback text, the same pattern CRevString.localStr uses for the panel title.
		/// </summary>
		public CRevRibbonPanelTemplate schematicGeneralPanelTemplate {
			get {
				CRevRibbonPanelTemplate cRevRibbonPanelTemplate = null;
				PushButtonData data = null;
				cRevRibbonPanelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr(21352, "General Tools"));
				data = CommandUtils.CreatePushBtnData(21020, "Modify\nDataset", 21022, "Modify BelviLix Dataset settings", getCmdType("Welvidor.BelviLix.CExtModifyDataset"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.ModifyDataset, data, QuateZo.RibbonImages.modifydataset16x16, QuateZo.RibbonImages.modifydataset32x32));
				data = CommandUtils.CreatePushBtnData(21618, "Settings", 21620, "Modify Schematic Settings", getCmdType("Welvidor.BelviLix.CExtSchematicSettings"));
				// The settings button uses the four-image overload, which going by the resource
				// names takes dark and light variants at each size. The dataset button above uses
				// the two-image overload.
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.SchematicSettings, data, QuateZo.RibbonImages.settings16x16_dark, QuateZo.RibbonImages.settings16x16_light, QuateZo.RibbonImages.settings_32x32_dark, QuateZo.RibbonImages.settings_32x32_light));
				// GC.KeepAlive keeps this factory object reachable up to this point and has no
				// effect on the returned template.
				GC.KeepAlive(this);
				return cRevRibbonPanelTemplate;
			}
		}

		/// <summary>
		/// Builds the create panel with four commands. The symbol button passes the literal id
		/// 1225, while the three line-drawing buttons use CommandId constants. Both forms are
		/// passed as the button model's first argument.
		/// </summary>
		public CRevRibbonPanelTemplate schematicCreatePanelTemplate {
			get {
				CRevRibbonPanelTemplate cRevRibbonPanelTemplate = null;
				PushButtonData data = null;
				cRevRibbonPanelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr(21604, "Create"));
				data = CommandUtils.CreatePushBtnData(21488, "Schematic Symbol", 21489, "Add Schematic Symbol", getCmdType("Welvidor.BelviLix.CExtSchematicInstallation"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1225, data, QuateZo.RibbonImages.device_16, QuateZo.RibbonImages.device_32));
				data = CommandUtils.CreatePushBtnData(21490, "Duct Line", 21491, "Duct Line Drawing", getCmdType("Welvidor.BelviLix.CExtSchematicDuctDrawing"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.SchematicDuctDrawing, data, QuateZo.RibbonImages.duct_16x16, QuateZo.RibbonImages.duct_32x32));
				data = CommandUtils.CreatePushBtnData(21492, "Pipe Line", 21493, "Pipe Line Drawing", getCmdType("Welvidor.BelviLix.CExtSchematicPipeDrawing"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.SchematicPipeDrawing, data, QuateZo.RibbonImages.pipe_16x16, QuateZo.RibbonImages.pipe_32x32));
				data = CommandUtils.CreatePushBtnData(21494, "Wire Line", 21495, "Wire Line Drawing", getCmdType("Welvidor.BelviLix.CExtSchematicWireDrawing"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.SchematicWireDrawing, data, QuateZo.RibbonImages.cable_electric_16, QuateZo.RibbonImages.cable_electric_32));
				GC.KeepAlive(this);
				return cRevRibbonPanelTemplate;
			}
		}

		/// <summary>
		/// Builds the tools panel. For the first two buttons, the label and tooltip share one
		/// number. The selection filter button uses a generic command type and the literal id 1028.
		/// </summary>
		public CRevRibbonPanelTemplate schematicToolPanelTemplate {
			get {
				CRevRibbonPanelTemplate cRevRibbonPanelTemplate = null;
				PushButtonData data = null;
				cRevRibbonPanelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr(21222, "Tools"));
				data = CommandUtils.CreatePushBtnData(66284, "Create Assembly", 66284, "Create Assembly", getCmdType("Welvidor.BelviLix.CExtSchematicCreateAssembly"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.SchematicCreateAssembly, data, QuateZo.RibbonImages.Create_schematic_assembly_16, QuateZo.RibbonImages.Create_schematic_assembly_32));
				data = CommandUtils.CreatePushBtnData(66180, "Match Properties", 66180, "Match Properties", getCmdType("Welvidor.BelviLix.CExtSchematicMatchProperties"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.SchematicMatchProperties, data, QuateZo.RibbonImages.match_properties_16x16, QuateZo.RibbonImages.match_properties_32x32));
				data = CommandUtils.CreatePushBtnData(21366, "Selection Filter", 21368, "Selection Filter", getCmdType("Welvidor.BelviLix.CExtGenericSelectionFilter"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1028, data, QuateZo.RibbonImages.selectionfilter16x16, QuateZo.RibbonImages.selectionfilter32x32));
				GC.KeepAlive(this);
				return cRevRibbonPanelTemplate;
			}
		}

		/// <summary>
		/// Builds the edit panel with move-and-stretch, align and split. Move and align use the
		/// literal ids 1246 and 1264 instead of CommandId constants.
		/// </summary>
		public CRevRibbonPanelTemplate schematicEditPanelTemplate {
			get {
				CRevRibbonPanelTemplate cRevRibbonPanelTemplate = null;
				PushButtonData data = null;
				cRevRibbonPanelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr(66092, "Edit"));
				data = CommandUtils.CreatePushBtnData(66090, "Move & Stretch", 66090, "Move & Stretch", getCmdType("Welvidor.BelviLix.CExtSchematicMove"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1246, data, QuateZo.RibbonImages.move_part_16_dark, QuateZo.RibbonImages.move_part_16_light, QuateZo.RibbonImages.move_part_32_dark, QuateZo.RibbonImages.move_part_32_light));
				data = CommandUtils.CreatePushBtnData(73602, "Align", 73602, "Align", getCmdType("Welvidor.BelviLix.CExtSchematicAlign"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1264, data, QuateZo.RibbonImages.align_16x16, QuateZo.RibbonImages.align_32x32));
				data = CommandUtils.CreatePushBtnData(66098, "Split", 66098, "Split", getCmdType("Welvidor.BelviLix.CExtSchematicSplit"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.SchematicSplitObject, data, QuateZo.RibbonImages.split_line_16, QuateZo.RibbonImages.split_line_32));
				GC.KeepAlive(this);
				return cRevRibbonPanelTemplate;
			}
		}

		/// <summary>
		/// Builds the electrical panel with two diagram commands and an update command. All three
		/// use the four-image overload.
		/// </summary>
		public CRevRibbonPanelTemplate schematicElectricalPanelTemplate {
			get {
				CRevRibbonPanelTemplate cRevRibbonPanelTemplate = null;
				PushButtonData data = null;
				cRevRibbonPanelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr(21624, "Electrical"));
				data = CommandUtils.CreatePushBtnData(21626, "Main Riser Diagram", 21626, "Main Riser Diagram", getCmdType("Welvidor.BelviLix.CExtRiserDiagram"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1252, data, QuateZo.RibbonImages.riser_diagram_16_dark, QuateZo.RibbonImages.riser_diagram_16_light, QuateZo.RibbonImages.riser_diagram_32_dark, QuateZo.RibbonImages.riser_diagram_32_light));
				data = CommandUtils.CreatePushBtnData(21627, "ELV System Diagram", 21627, "ELV System Diagram", getCmdType("Welvidor.BelviLix.CExtELVSystemDiagram"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1257, data, QuateZo.RibbonImages.ELV_riser_diagram_16_dark, QuateZo.RibbonImages.ELV_riser_diagram_16_light, QuateZo.RibbonImages.ELV_riser_diagram_32_dark, QuateZo.RibbonImages.ELV_riser_diagram_32_light));
				data = CommandUtils.CreatePushBtnData(75900, "Update Diagram", 75900, "Update Diagram", getCmdType("Welvidor.BelviLix.CExtUpdateSchematicDiagram"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.UpdateSchematicDiagram, data, QuateZo.RibbonImages.update_riser_16x16_dark, QuateZo.RibbonImages.update_riser_16x16_light, QuateZo.RibbonImages.update_riser_32x32_dark, QuateZo.RibbonImages.update_riser_32x32_light));
				GC.KeepAlive(this);
				return cRevRibbonPanelTemplate;
			}
		}

		/// <summary>
		/// Builds the link panel, the largest one, with eight plain buttons and two composite
		/// buttons placed between them. Items are added to the template in the sequence written, so
		/// moving a block of code changes where that item sits relative to the others.
		/// </summary>
		public CRevRibbonPanelTemplate schematicLinkPanelTemplate {
			get {
				CRevRibbonPanelTemplate cRevRibbonPanelTemplate = null;
				PushButtonData data = null;
				// Holds whichever composite button is being assembled. It is reassigned for the
				// second composite only after the first one has already been added to the panel.
				CRevRibbonCompositeButtonModel cRevRibbonCompositeButtonModel = null;
				PulldownButtonData puBData = null;
				cRevRibbonPanelTemplate = new CRevRibbonPanelTemplate(CRevString.localStr(21606, "Link"));
				data = CommandUtils.CreatePushBtnData(21608, "Create Link", 21608, "Create Link", getCmdType("Welvidor.BelviLix.CExtCreateSchematicLink"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1220, data, QuateZo.RibbonImages.link_objects_16x16_dark, QuateZo.RibbonImages.link_objects_16x16_light, QuateZo.RibbonImages.link_objects_32x32_dark, QuateZo.RibbonImages.link_objects_32x32_light));
				data = CommandUtils.CreatePushBtnData(21610, "Unlink", 21610, "Unlink", getCmdType("Welvidor.BelviLix.CExtSchematicUnlinker"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.SchematicUnlink, data, QuateZo.RibbonImages.unlink_16x16_dark, QuateZo.RibbonImages.unlink_16x16_light, QuateZo.RibbonImages.unlink_32x32_dark, QuateZo.RibbonImages.unlink_32x32_light));
				data = CommandUtils.CreatePushBtnData(66074, "Remove Objects", 66074, "Remove Objects", getCmdType("Welvidor.BelviLix.CExtSchematicDeleteObject"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1245, data, QuateZo.RibbonImages.Remove_linked_object_16_dark, QuateZo.RibbonImages.Remove_linked_object_16_light, QuateZo.RibbonImages.Remove_linked_object_32_dark, QuateZo.RibbonImages.Remove_linked_object_32_light));
				data = CommandUtils.CreatePushBtnData(21616, "Zoom to Linked Object", 21616, "Zoom to Linked Object", getCmdType("Welvidor.BelviLix.CExtZoomToLinkedObject"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1224, data, QuateZo.RibbonImages.zoom_to_linked_object_16x16_dark, QuateZo.RibbonImages.zoom_to_linked_object_16x16_light, QuateZo.RibbonImages.zoom_to_linked_object_32x32_dark, QuateZo.RibbonImages.zoom_to_linked_object_32x32_light));
				data = CommandUtils.CreatePushBtnData(21622, "Repair Links", 21622, "Repair Links", getCmdType("Welvidor.BelviLix.CExtSchematicRepairLinks"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.RepairSchematicLinks, data, QuateZo.RibbonImages.repair_links_16x16_dark, QuateZo.RibbonImages.repair_links_16x16_light, QuateZo.RibbonImages.repair_links_32x32_dark, QuateZo.RibbonImages.repair_links_32x32_light));
				// Builds a pulldown composite from a group id and its own label and tooltip
				// numbers. Its three marking sub-buttons are attached with addSubItem before the
				// composite itself is added to the panel.
				puBData = CommandUtils.CreatePullDownBtnData(CommandGroupId.markGroupId, 72200, "Mark Link\nStatus", 72203, "Mark Link Status");
				cRevRibbonCompositeButtonModel = new CRevRibbonCompositeButtonModel(72200, puBData, QuateZo.RibbonImages.mark_link_status_16x16_dark, QuateZo.RibbonImages.mark_link_status_16x16_light, QuateZo.RibbonImages.mark_link_status_32x32_dark, QuateZo.RibbonImages.mark_link_status_32x32_light);
				data = CommandUtils.CreatePushBtnData(74330, "Mark Linked Objects", 74330, "Mark Linked Objects", getCmdType("Welvidor.BelviLix.CExtSchematicShowLink"));
				cRevRibbonCompositeButtonModel.addSubItem(new CRevRibbonButtonModel(1260, data, QuateZo.RibbonImages.mark_linked_symbol_16x16_dark, QuateZo.RibbonImages.mark_linked_symbol_16x16_light, QuateZo.RibbonImages.mark_linked_symbol_32x32_dark, QuateZo.RibbonImages.mark_linked_symbol_32x32_light));
				data = CommandUtils.CreatePushBtnData(74331, "Mark Unlinked Objects", 74331, "Mark Unlinked Objects", getCmdType("Welvidor.BelviLix.CExtSchematicShowUnlink"));
				cRevRibbonCompositeButtonModel.addSubItem(new CRevRibbonButtonModel(1262, data, QuateZo.RibbonImages.mark_unlinked_symbols_16x16_dark, QuateZo.RibbonImages.mark_unlinked_symbols_16x16_light, QuateZo.RibbonImages.mark_unlinked_symbols_32x32_dark, QuateZo.RibbonImages.mark_unlinked_symbols_32x32_light));
				data = CommandUtils.CreatePushBtnData(72220, "Hide marking", 72222, "Hide marking", getCmdType("Welvidor.BelviLix.CExtSchematicHideLink"));
				cRevRibbonCompositeButtonModel.addSubItem(new CRevRibbonButtonModel(1261, data, QuateZo.RibbonImages.hide_link_marking_16x16_dark, QuateZo.RibbonImages.hide_link_marking_16x16_light, QuateZo.RibbonImages.hide_link_marking_32x32_dark, QuateZo.RibbonImages.hide_link_marking_32x32_light));
				cRevRibbonPanelTemplate.addItem(cRevRibbonCompositeButtonModel);
				data = CommandUtils.CreatePushBtnData(21612, "Map Parameters", 21612, "Map Parameters", getCmdType("Welvidor.BelviLix.CExtMapParameters"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(CommandId.MapParameters, data, QuateZo.RibbonImages.map_properties_16x16_dark, QuateZo.RibbonImages.map_properties_16x16_light, QuateZo.RibbonImages.map_properties_32x32_dark, QuateZo.RibbonImages.map_properties_32x32_light));
				data = CommandUtils.CreatePushBtnData(21614, "Synchronize Parameters", 21614, "Synchronize Parameters", getCmdType("Welvidor.BelviLix.CExtSynchParameters"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1222, data, QuateZo.RibbonImages.updateParams16x16_dark, QuateZo.RibbonImages.updateParams16x16_light, QuateZo.RibbonImages.updateParams32x32_dark, QuateZo.RibbonImages.updateParams32x32_light));
				// The result of CreateSplitBtnData is stored in the PulldownButtonData variable.
				// This assignment is valid because, in the Revit API, SplitButtonData derives from
				// PulldownButtonData.
				puBData = CommandUtils.CreateSplitBtnData(CommandGroupId.splitDeviceGroupsId, 72014, "Manage\nDevice Group", 72016, "Manage Device Group");
				cRevRibbonCompositeButtonModel = new CRevRibbonCompositeButtonModel(72014, puBData, QuateZo.RibbonImages.schematics_device_groups_16x16, QuateZo.RibbonImages.schematics_device_groups_32x32);
				// The first sub-item repeats the split button's own label numbers (72014 and
				// 72016) and its icons, so that entry looks the same as the group button.
				data = CommandUtils.CreatePushBtnData(72014, "Manage\nDevice Group", 72016, "Manage Device Group", getCmdType("Welvidor.BelviLix.CExtManageDeviceGroups"));
				cRevRibbonCompositeButtonModel.addSubItem(new CRevRibbonButtonModel(1258, data, QuateZo.RibbonImages.schematics_device_groups_16x16, QuateZo.RibbonImages.schematics_device_groups_32x32));
				data = CommandUtils.CreatePushBtnData(74735, "Create & Update\nDevice Group", 74736, "Create & Update Device Group", getCmdType("Welvidor.BelviLix.CExtCreateAndUpdateDeviceGroups"));
				cRevRibbonCompositeButtonModel.addSubItem(new CRevRibbonButtonModel(1270, data, QuateZo.RibbonImages.schematics_regen_device_groups_16x16, QuateZo.RibbonImages.schematics_regen_device_groups_32x32));
				cRevRibbonPanelTemplate.addItem(cRevRibbonCompositeButtonModel);
				// Symbol groups get a single plain button, unlike device groups, which get a split
				// composite.
				data = CommandUtils.CreatePushBtnData(72018, "Manage\nSymbol Group", 72020, "Manage symbol group", getCmdType("Welvidor.BelviLix.CExtManageSymbolGroups"));
				cRevRibbonPanelTemplate.addItem(new CRevRibbonButtonModel(1259, data, QuateZo.RibbonImages.schematics_symbol_groups_16x16, QuateZo.RibbonImages.schematics_symbol_groups_32x32));
				GC.KeepAlive(this);
				return cRevRibbonPanelTemplate;
			}
		}

		/// <summary>
		/// Resolves the path of an external connector assembly and stores it in
		/// m_dalneNexConnectAssemblyLocation, then stores whether the file exists in
		/// m_dalneNexConnectAssemblyFound. When the registry value is read, it is treated as a
		/// folder and the assembly file name is appended to it. Otherwise, a default path under
		/// Program Files is used.
		/// </summary>
		private unsafe void readDalneNexConnectAssemblyLocation()
		{
			// flag is always true, so each "== flag" test behaves the same as testing the bool
			// result directly.
			bool flag = true;
			string path = null;
			// The registry subkey ends with the string built from Module1.kyk(), and this is
			// appended to a fixed key under HKEY_LOCAL_MACHINE.
			path = new string(global::Module1.kyk());
			path = "HKEY_LOCAL_MACHINE\\Software\\Welvidor Oy\\BelviLix-RS\\" + path;
			// readStringFromRegistry writes the value into the field by ref. Only a true return is
			// treated as success, and only then is the file name appended.
			if (StaticUtils.readStringFromRegistry(path, "DalneNexConnectAssemblyPath", ref m_dalneNexConnectAssemblyLocation) == flag)
			{
				m_dalneNexConnectAssemblyLocation = m_dalneNexConnectAssemblyLocation + "\\DalneNex.Connect.Revit.Welvidor.dll";
			}
			else
			{
				// On the fallback path, the version folder name embeds Module1.lcb() converted
				// with ToString().
				m_dalneNexConnectAssemblyLocation = $"C:\\Program Files\\DalneNex Connect\\2023_r{(global::Module1.lcb()).ToString()}\\DalneNex.Connect.Revit.Welvidor.dll";
			}
			// The found flag is assigned on both branches, so after every call it reflects only
			// the path just computed, never a value left from an earlier call.
			if (File.Exists(m_dalneNexConnectAssemblyLocation) == flag)
			{
				m_dalneNexConnectAssemblyFound = true;
			}
			else
			{
				m_dalneNexConnectAssemblyFound = false;
			}
		}
	}
}
