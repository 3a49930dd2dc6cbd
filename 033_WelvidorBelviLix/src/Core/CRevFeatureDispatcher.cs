using System;
using System.Collections.Generic;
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
        private static readonly Dictionary<CommandId, Func<UIApplication, FeatureImplementationBase>> features = new Dictionary<CommandId, Func<UIApplication, FeatureImplementationBase>>
        {
            { CommandId.CableTrayFilling, uiApp => new Features.Features.Electrical.CableTrayFilling(uiApp) },
            { CommandId.ConnectionNodeLink, uiApp => new Features.Features.Common.ConnectionNodeLink(uiApp, Domain.DomainHvac) },
            { CommandId.ConnectionNodePipeLink, uiApp => new Features.Features.Common.ConnectionNodeLink(uiApp, Domain.DomainPiping) },
            { CommandId.ManageConnectionNodeLink, uiApp => new Features.Features.Common.ManageConnectionNodeLink(uiApp, Domain.DomainHvac) },
            { CommandId.ManageConnectionNodePipeLink, uiApp => new Features.Features.Common.ManageConnectionNodeLink(uiApp, Domain.DomainPiping) },
            { CommandId.CreateCablePacketConnection, uiApp => new Features.Features.Electrical.CreateCablePacketConnection(uiApp) },
            { CommandId.ShowCablePacketConnection, uiApp => new Features.Features.Electrical.ShowCablePacketConnection(uiApp) },
            { CommandId.ExportElectricalNetwork, uiApp => new Features.Features.Electrical.ExportElectricalNetwork(uiApp) },
            { CommandId.ImportElectricalNetwork, uiApp => new Features.Features.Electrical.ImportElectricalNetwork(uiApp) },
            { CommandId.GenericAHU, uiApp => new Features.Features.External.GenericAHU(uiApp) },
            { CommandId.HideConduit, uiApp => new Features.Features.Electrical.HideConduit(uiApp) },
            { CommandId.HideRiseArrows, uiApp => new Features.Features.Electrical.HideRiseArrows(uiApp) },
            { CommandId.ShowRiseArrows, uiApp => new Features.Features.Electrical.ShowRiseArrows(uiApp) },
            { CommandId.ManageElecConnNodes, uiApp => new Features.Features.Electrical.ManageElecConnNodes(uiApp) },
            { CommandId.MergeParameters, uiApp => new Features.Features.Common.MergeParameters(uiApp) },
            { CommandId.PartNumbering, uiApp => new Features.Features.Common.PartNumbering(uiApp) },
            { CommandId.ProjectWizard, uiApp => new Features.Features.External.ProjectWizard(uiApp) },
            { CommandId.AddBendSymbols, uiApp => new Features.Features.Piping.AddBendSymbols(uiApp, true) },
            { CommandId.RemoveBendSymbols, uiApp => new Features.Features.Piping.RemoveBendSymbols(uiApp, true) },
            { CommandId.RigidToFlexPipe, uiApp => new Features.Features.Piping.RigidToFlexPipe(uiApp) },
            { CommandId.SchematicRiserDiagram, uiApp => new Features.Features.Common.RiserDiagram(uiApp) },
            { CommandId.SchematicAlignObject, uiApp => new Features.Features.Common.SchematicAlign(uiApp) },
            { CommandId.SchematicMatchProperties, uiApp => new Features.Features.Common.SchematicMatchProperties(uiApp) },
            { CommandId.SchematicMoveObject, uiApp => new Features.Features.Common.SchematicMove(uiApp) },
            { CommandId.SchematicSplitObject, uiApp => new Features.Features.Common.SchematicSplit(uiApp) },
            { CommandId.SegmentAdjustment, uiApp => new Features.Features.External.SegmentAdjustment(uiApp) },
            { CommandId.SelectionArea, uiApp => new Features.Features.Common.SelectionArea(uiApp) },
            { CommandId.SwapConnectors, uiApp => new Features.Features.Common.SwapConnectors(uiApp) },
            { CommandId.UpdatePowerDataFromSpaces, uiApp => new Features.Features.Electrical.UpdatePowerDataFromSpaces(uiApp) },
            { CommandId.ViewManager, uiApp => new Features.Features.External.ViewManager(uiApp) },
            { CommandId.FireHydrantDesignAreas, uiApp => new Features.Features.Piping.FireHydrantToDesignAreas(uiApp) },
            { CommandId.Eklimax, uiApp => new Features.Features.Common.EKlimaxExportHandler(uiApp) },
            { CommandId.ManageBackBoxes, uiApp => new Features.Features.Electrical.ManageBackBoxes(uiApp) },
            { CommandId.ManageDataset, uiApp => new Features.Features.Common.ManageDataset(uiApp) },
        };

        /// <summary>The feature of the command, or null when no feature is known for it.</summary>
        public static FeatureImplementationBase create(CommandId id, UIApplication uiApp)
        {
            return features.TryGetValue(id, out var create) ? create(uiApp) : null;
        }
    }
}
