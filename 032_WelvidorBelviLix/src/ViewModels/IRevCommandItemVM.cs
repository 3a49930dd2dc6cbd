/*
 * Read-only flags, one per tool, sixty-two in all, grouped into the regions Common, Piping,
 * Electrical, SchematicsTools, Section, Heat, VEN_UI and SAN_UI. Every property is get-only, so
 * each implementer decides how its flags are set, and bindings can only read them. Nothing in the
 * contract requires that exactly one flag be true at a time.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public interface IRevCommandItemVM
    {
        #region Common

        /// <summary>
        /// Common holds twenty-seven flags. The four running index flags, insert, remove, show and
        /// hide, are separate members, and nothing here ties one to another.
        /// </summary>
        bool IsProductProperties { get; }
        bool IsCloudProperties { get; }
        bool IsFindAndReplace { get; }
        bool IsCreateSimilar { get; }
        bool IsSelectionFilter { get; }
        bool IsThreeDBox { get; }
        bool IsBOM { get; }
        bool IsChangeProperties { get; }
        bool IsCreateUserSymbol { get; }
        bool IsDialuxExport { get; }
        bool IsLegendTool { get; }
        bool IsMergeParameters { get; }
        bool IsRunningIndexInsert { get; }
        bool IsRunningIndexRemove { get; }
        bool IsRunningIndexShow { get; }
        bool IsRunningIndexHide { get; }
        bool IsSetCircuitProperties { get; }
        bool IsSplitSegments { get; }
        bool IsSpreadSheetExport { get; }
        bool IsSymbolOrganizer { get; }
        bool IsUpdateCablePacket { get; }
        bool IsUpdateCircuitNumber { get; }
        bool IsUpdateParameters { get; }
        bool IsUpdateWireData { get; }
        bool IsPOVAutomatic { get; }
        bool IsEditProvision { get; }
        bool IsTagTool { get; }

        #endregion

        #region Piping

        /// <summary>
        /// Piping holds six flags, five of them for connection tools plus the valve tool.
        /// </summary>
        bool IsDeviceCon { get; }
        bool IsPipeCon { get; }
        bool IsSewerCon { get; }
        bool IsSprinklerCon { get; }
        bool IsStandardCon { get; }
        bool IsValveTool { get; }

        #endregion

        #region Electrical

        /// <summary>
        /// Electrical holds fourteen flags. Show and hide for operation areas and for rise arrows
        /// are separate pairs, just like the link and unlink switchboard flags.
        /// </summary>
        bool IsLinkSpacesToSwitchboard { get; }
        bool IsUnlinkSpacesFromSwitchboards { get; }
        bool IsShowOperationAreas { get; }
        bool IsHideOperationAreas { get; }
        bool IsShowRiseArrows { get; }
        bool IsHideRiseArrows { get; }
        bool IsSpaceIdaView { get; }
        bool IsChangeSegmentOffset { get; }
        bool IsSplitSchematicObject { get; }
        bool IsProductionModelUpdater { get; }
        bool IsRepairSchematicLinks { get; }
        bool IsManageBackBoxes { get; }
        bool IsEditCableTrayFilling { get; }
        bool IsUpdateCableTrayFilling { get; }

        #endregion
        #region SchematicsTools

        /// <summary>
        /// SchematicsTools holds four flags.
        /// </summary>
        bool IsSchematicMatchProperties { get; }
        bool IsAlignSchematicObject { get; }
        bool IsUnhideConduit { get; }
        bool IsPanelBorderArrows { get; }

        #endregion
        #region Section

        /// <summary>
        /// Section holds eight flags, covering single and multi crossings and circuit moves.
        /// </summary>
        bool IsVerticalCrossing { get; }
        bool IsMultiVerticalCrossing { get; }
        bool IsHorizontalCrossing { get; }
        bool IsMultiHorizontalCrossing { get; }
        bool IsRigidToFlexPipe { get; }
        bool IsCreateAndUpdateDeviceGrp { get; }
        bool IsMoveSingleCircuit { get; }
        bool IsMoveMultipleCircuits { get; }

        #endregion

        #region Heat

        /// <summary>
        /// Heat has a single flag.
        /// </summary>
        bool IsBendChanger { get; }

        #endregion

        #region VEN_UI
        /// <summary>
        /// VEN_UI has a single flag.
        /// </summary>
        bool IsComponentSizingVen { get; }

        #endregion

        #region SAN_UI
        /// <summary>
        /// SAN_UI has a single flag.
        /// </summary>
        bool IsComponentSizingPiping { get; }
        #endregion
    }
}
