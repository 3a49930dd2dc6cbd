/*
 * Maps each command id to a factory that builds that command's feature object from the running
 * Revit UI application, and create looks the id up and runs that factory. The table is built once,
 * when the class is first used, and never changes afterwards. Each create call runs the factory
 * again, so every call yields a new feature and nothing is cached. Some factories pass fixed
 * arguments that pick a variant of one feature class, such as the domain of a connection node
 * link, the category for the routing tool, or a show/hide flag, so several ids can share one
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The features that the commands without their own tasks run, by the command's id.
    /// </summary>
    public static class CRevFeatureDispatcher
    {
        /// <summary>
        /// Keys must be unique: the collection initializer adds entries one by one, so a repeated
        /// CommandId would throw while the static table is built and make the whole class unusable.
        /// The lambdas run only inside create, so whatever they read is read at that moment.
        /// Entries that reach uiApp.ActiveUIDocument, such as PanelBorderArrows, SelectionFilter,
        /// ManageSymbolGroup and DistributionBoxUpdate, need an open document or they throw a
        /// NullReferenceException. SelectionFilter takes a snapshot of the elements selected at
        /// creation, and DistributionBoxUpdate collects every FamilyInstance in the document at
        /// that point, so later changes to the selection or the model aren't seen by that instance.
        /// </summary>
        private static readonly Dictionary<CommandId, Func<UIApplication, FeatureImplementationBase>> features = new Dictionary<CommandId, Func<UIApplication, FeatureImplementationBase>>
        {
            { CommandId.CableTrayFilling, uiApp => new Features.Electrical.CableTrayFilling(uiApp) },
            { CommandId.PanelBorderArrows, uiApp => new Features.Electrical.PanelBorderArrow(uiApp, uiApp.ActiveUIDocument, uiApp.ActiveUIDocument.Document) },
            { CommandId.MoveSingleCircuit, uiApp => new Features.Electrical.MoveCircuits(uiApp, false) },
            { CommandId.MoveMultipleCircuits, uiApp => new Features.Electrical.MoveCircuits(uiApp, true) },
            { CommandId.ConnectionNodeLink, uiApp => new Features.Common.ConnectionNodeLink(uiApp, Domain.DomainHvac) },
            { CommandId.ConnectionNodePipeLink, uiApp => new Features.Common.ConnectionNodeLink(uiApp, Domain.DomainPiping) },
            { CommandId.ManageConnectionNodeLink, uiApp => new Features.Common.ManageConnectionNodeLink(uiApp, Domain.DomainHvac) },
            { CommandId.ManageConnectionNodePipeLink, uiApp => new Features.Common.ManageConnectionNodeLink(uiApp, Domain.DomainPiping) },
            { CommandId.CreateCablePacketConnection, uiApp => new Features.Electrical.CreateCablePacketConnection(uiApp) },
            { CommandId.ShowCablePacketConnection, uiApp => new Features.Electrical.ShowCablePacketConnection(uiApp) },
            { CommandId.HideCablePacketConnection, uiApp => new Features.Electrical.ShowCablePacketConnection(uiApp, false) },
            { CommandId.ExportElectricalNetwork, uiApp => new Features.Electrical.ExportElectricalNetwork(uiApp) },
            { CommandId.ImportElectricalNetwork, uiApp => new Features.Electrical.ImportElectricalNetwork(uiApp) },
            { CommandId.GenericAHU, uiApp => new Features.External.GenericAHU(uiApp) },
            { CommandId.HideConduit, uiApp => new Features.Electrical.HideConduit(uiApp) },
            { CommandId.HideRiseArrows, uiApp => new Features.Electrical.HideRiseArrows(uiApp) },
            { CommandId.ShowRiseArrows, uiApp => new Features.Electrical.ShowRiseArrows(uiApp) },
            { CommandId.ManageElecConnNodes, uiApp => new Features.Electrical.ManageElecConnNodes(uiApp) },
            { CommandId.MergeParameters, uiApp => new Features.Common.MergeParameters(uiApp) },
            { CommandId.SystemTypeManager, uiApp => new Features.Common.SystemTypeManager(uiApp, Domain.DomainHvac) },
            { CommandId.SpaceParameterUpdateIDAICE, uiApp => new Features.Common.SpaceParameterUpdate(uiApp) },
            { CommandId.PartNumbering, uiApp => new Features.Common.VentilationPartNumbering(uiApp) },
            { CommandId.ProjectWizard, uiApp => new Features.External.ProjectWizard(uiApp) },
            { CommandId.AddBendSymbols, uiApp => new Features.Piping.AddBendSymbols(uiApp, true) },
            { CommandId.RemoveBendSymbols, uiApp => new Features.Piping.RemoveBendSymbols(uiApp, true) },
            { CommandId.RigidToFlexPipe, uiApp => new Features.Piping.RigidToFlexPipe(uiApp) },
            { CommandId.SchematicRiserDiagram, uiApp => new Features.Common.RiserDiagram(uiApp) },
            { CommandId.SchematicELVSystemDiagram, uiApp => new Features.Common.RiserDiagram(uiApp) { IsELVDiagram = true } },
            { CommandId.UpdateSchematicDiagram, uiApp => new Features.Common.UpdateRiserDiagram(uiApp) },
            { CommandId.SchematicAlignObject, uiApp => new Features.Common.SchematicAlign(uiApp) },
            { CommandId.SchematicMatchProperties, uiApp => new Features.Common.SchematicMatchProperties(uiApp) },
            { CommandId.SchematicMoveObject, uiApp => new Features.Common.SchematicMove(uiApp) },
            { CommandId.SchematicSplitObject, uiApp => new Features.Common.SchematicSplit(uiApp) },
            { CommandId.SegmentAdjustment, uiApp => new Features.External.SegmentAdjustment(uiApp) },
            { CommandId.SelectionArea, uiApp => new Features.Common.SelectionArea(uiApp) },
            { CommandId.SelectionFilter, uiApp => new Features.Common.GenericSelectionFilter(uiApp, uiApp.ActiveUIDocument.Selection.GetElementIds().Select(uiApp.ActiveUIDocument.Document.GetElement).ToList(), false, true) },
            { CommandId.ComponentSizingVent, uiApp => new Features.Common.ResizeComponents(false, uiApp) },
            { CommandId.ComponentSizingPiping, uiApp => new Features.Common.ResizeComponents(true, uiApp) },
            { CommandId.DuctRoutingTool, uiApp => new Features.Common.RoutingTool.Magi3DRoutingTool(uiApp, BuiltInCategory.OST_DuctCurves) },
            { CommandId.PipeRoutingTool, uiApp => new Features.Common.RoutingTool.Magi3DRoutingTool(uiApp, BuiltInCategory.OST_PipeCurves) },
            { CommandId.CableTrayRoutingTool, uiApp => new Features.Common.RoutingTool.Magi3DRoutingTool(uiApp, BuiltInCategory.OST_CableTray) },
            { CommandId.ConduitRoutingTool, uiApp => new Features.Common.RoutingTool.Magi3DRoutingTool(uiApp, BuiltInCategory.OST_Conduit) },
            { CommandId.SwapConnectors, uiApp => new Features.Common.SwapConnectors(uiApp) },
            { CommandId.UpdatePowerDataFromSpaces, uiApp => new Features.Electrical.UpdatePowerDataFromSpaces(uiApp) },
            { CommandId.ViewManager, uiApp => new Features.External.ViewManager(uiApp) },
            { CommandId.FireHydrantDesignAreas, uiApp => new Features.Piping.FireHydrantToDesignAreas(uiApp) },
            { CommandId.Eklimax, uiApp => new Features.Common.EKlimaxExportHandler(uiApp) },
            { CommandId.ManageBackBoxes, uiApp => new Features.Electrical.ManageBackBoxes(uiApp) },
            { CommandId.ManageDataset, uiApp => new Features.Common.ManageDataset(uiApp) },
            { CommandId.ManageSymbolGroup, uiApp => new Features.Common.ManageSchematicSymbolGroups(uiApp, new CRevSymbolGroupManager(uiApp.ActiveUIDocument.Document)) },
            { CommandId.BendChanger, uiApp => new Features.Piping.BendChangerManager(uiApp) },
            { CommandId.CopyBranch, uiApp => new Features.Common.BranchTools.CopyBranchTool(uiApp) },
            { CommandId.EraseBranch, uiApp => new Features.Common.BranchTools.EraseBranchTool(uiApp) },
            { CommandId.LinkSpacesToSwitchboards, uiApp => new Features.Electrical.LinkSpacesToSwitchboard(uiApp) },
            { CommandId.UnlinkSpacesToSwitchboards, uiApp => new Features.Electrical.UnlinkSpacesFromSwitchboard(uiApp) },
            { CommandId.PipePartNumbering, uiApp => new Features.Common.PipingPartNumbering(uiApp) },
            { CommandId.ShowCableLayoutConnections, uiApp => new Features.Electrical.ShowCableLayoutConnection(uiApp) },
            { CommandId.HideCableLayoutConnections, uiApp => new Features.Electrical.ShowCableLayoutConnection(uiApp, false) },
            { CommandId.VAVZones, uiApp => new Features.Ventilation.ManageVAVZones(uiApp) },
            { CommandId.DistributionBox, uiApp => new Features.Ventilation.GenericDistributionBoxCreator(uiApp, 0) },
            { CommandId.DistributionBoxUpdate, uiApp => new Features.Ventilation.GenericDistributionBoxUpdater(uiApp, 0, new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList()) },
            { CommandId.SchematicDeleteObject, uiApp => new Features.Common.SchematicDeletion(uiApp) },
            { CommandId.BatchExportBom, uiApp => new Features.Export.BillOfMaterialsBatchExport(uiApp) },
            { CommandId.Bom, uiApp => new Features.Export.BillOfMaterialsBatchExport(uiApp) },
            { CommandId.IfcBatchExport, uiApp => new Features.Export.IfcBatchExport(uiApp) },
            { CommandId.BatchManager, uiApp => new Features.Common.BatchManager(uiApp, new Command.Batch.BatchInfoHost()) },
            // clash and clearance
            { CommandId.ClashTool, uiApp => new Features.External.ClashTool(uiApp) },
            { CommandId.ClashReport, uiApp => new Features.External.ClashReport(uiApp) },
            { CommandId.ClearanceAnalysisSettings, uiApp => new Features.External.ClearanceAnalysis(uiApp, false) },
            { CommandId.ClearanceAnalysisForRegions, uiApp => new Features.External.ClearanceAnalysis(uiApp, false) },
            { CommandId.ClearanceAnalysisForGrids, uiApp => new Features.External.ClearanceAnalysis(uiApp, true) },
        };

        /// <summary>The feature of the command, or null when no feature is known for it.</summary>
        public static FeatureImplementationBase create(CommandId id, UIApplication uiApp)
        {
            // An id with no entry returns null without touching uiApp, so callers must check for
            // null before running the feature. For example, CommandId.MoveMultipleCircuits finds
            // its entry and returns new MoveCircuits(uiApp, true), while CommandId.Cfu has no
            // entry and gives null. For a known id, exceptions thrown by the factory aren't caught
            // here and reach the caller. The out variable's name shadows this method's name, so
            // inside this expression create means the looked-up factory, not a recursive call.
            return features.TryGetValue(id, out var create) ? create(uiApp) : null;
        }
    }
}
