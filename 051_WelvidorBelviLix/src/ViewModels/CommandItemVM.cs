/*
 * Turns a CommandId into a list item that a WPF view can show and test. The constructor stores the
 * enum as the numeric Id, puts the command's localized name in Text1, and puts a short localized
 * note from CommandNotes in Text2. The many Is* flags each compare Id with one CommandId value, so
 * a view can pick a template or style for a command without knowing the numeric values.
 * CommandNotes is static and holds no state, so other code can get the same note text without
 * building an item.
 */
using Welvidor.BelviLix.Command;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Id, Text1 and Text2 are not declared here; they come from SimpleItemVM, which this class
    /// fills in as a command item and exposes through IRevCommandItemVM.
    /// </summary>
    public class CommandItemVM : SimpleItemVM, IRevCommandItemVM
    {
        /***********************************************
        * CommandItemVM(CommandId cmdId)
        * 
        * Constructs a CommandItem object.
        * 
        */
        public CommandItemVM(CommandId cmdId)
        {
            // The enum is cast to long so it fits the Id type of the base item, and every Is* flag
            // below casts back the same way to compare. Example: an item built from CommandId.Bom
            // has Id equal to (long)CommandId.Bom, so IsBOM is true.
            Id = (long)cmdId;
            // The display name comes from CommandUtils, so this class holds no name strings of its
            // own.
            Text1 = CommandUtils.LocalCommandName(cmdId);
            // Text2 is the note from CommandNotes, which may be an empty string for commands that
            // have no note.
            Text2 = CommandNotes(cmdId);
        }

        /// <summary>
        /// Each flag reads Id every time it is evaluated rather than caching a result, so it tracks
        /// whatever Id holds at that moment. The flags are virtual, so a subclass can override how
        /// one item answers for a given command.
        /// </summary>
        public virtual bool IsProductProperties => Id == (long)CommandId.ProductProperties;
        public virtual bool IsCloudProperties => Id == (long)CommandId.CloudProperties;
        public virtual bool IsFindAndReplace => Id == (long)CommandId.FindAndReplace;
        public virtual bool IsCreateSimilar => Id == (long)CommandId.CreateSimilar;
        public virtual bool IsSelectionFilter => Id == (long)CommandId.SelectionFilter;
        public virtual bool IsThreeDBox => Id == (long)CommandId.ThreeDBox;
        public virtual bool IsBOM => Id == (long)CommandId.Bom;
        public virtual bool IsChangeProperties => Id == (long)CommandId.ChangeProperties;
        public virtual bool IsCreateUserSymbol => Id == (long)CommandId.CreateUserSymbol;
        public virtual bool IsDialuxExport => Id == (long)CommandId.DialuxExport;
        public virtual bool IsLegendTool => Id == (long)CommandId.LegendTool;
        public virtual bool IsMergeParameters => Id == (long)CommandId.MergeParameters;
        public virtual bool IsRunningIndexInsert => Id == (long)CommandId.RunningIndexInsert;
        public virtual bool IsRunningIndexRemove => Id == (long)CommandId.RunningIndexRemove;
        public virtual bool IsRunningIndexShow => Id == (long)CommandId.RunningIndexShow;
        public virtual bool IsRunningIndexHide => Id == (long)CommandId.RunningIndexHide;
        public virtual bool IsSetCircuitProperties => Id == (long)CommandId.SetCircuitProperties;
        public virtual bool IsManageCircuits => Id == (long)CommandId.ManageCircuits;
        public virtual bool IsManageLinks => Id == (long)CommandId.ManageLinks;
        public virtual bool IsSplitSegments => Id == (long)CommandId.SplitSegments;
        public virtual bool IsSpreadSheetExport => Id == (long)CommandId.SpreadSheetExport;
        public virtual bool IsSymbolOrganizer => Id == (long)CommandId.SymbolOrganizer;
        public virtual bool IsUpdateCablePacket => Id == (long)CommandId.UpdateCablePacket;
        public virtual bool IsUpdateCircuitNumber => Id == (long)CommandId.UpdateCircuitNumber;
        public virtual bool IsUpdateWireData => Id == (long)CommandId.UpdateWireData;
        public virtual bool IsUpdateParameters => Id == (long)CommandId.UpdateParameters;
        public virtual bool IsPOVAutomatic => Id == (long)CommandId.PovAutomatic;
        public virtual bool IsEditProvision => Id == (long)CommandId.EditProvision;
        public virtual bool IsTagTool => Id == (long)CommandId.TagTool;
        /// <summary>
        /// Here and in several flags below, the property name differs from the enum member it
        /// tests: IsDeviceCon tests AirDeviceCon, and IsSewerCon tests SewerDeviceCon. When
        /// renaming, follow the enum member on the right-hand side.
        /// </summary>
        public virtual bool IsDeviceCon => Id == (long)CommandId.AirDeviceCon;
        public virtual bool IsSewerCon => Id == (long)CommandId.SewerDeviceCon;
        public virtual bool IsPipeCon => Id == (long)CommandId.PipeCon;
        public virtual bool IsSprinklerCon => Id == (long)CommandId.SprinklerCon;
        public virtual bool IsStandardCon => Id == (long)CommandId.StdConnection;
        public virtual bool IsValveTool => Id == (long)CommandId.ValveTool;
        /// <summary>
        /// These two flags test LinkSpacesToSwitchboards and UnlinkSpacesToSwitchboards. The second
        /// property name says "From" while its enum member says "To".
        /// </summary>
        public virtual bool IsLinkSpacesToSwitchboard => Id == (long)CommandId.LinkSpacesToSwitchboards;
        public virtual bool IsUnlinkSpacesFromSwitchboards => Id == (long)CommandId.UnlinkSpacesToSwitchboards;
        public virtual bool IsCreateSchematicLink => Id == (long)CommandId.CreateSchematicLink;
        public virtual bool IsSchematicUnLink => Id == (long)CommandId.SchematicUnlink;
        public virtual bool IsDeleteSchematicObject => Id == (long)CommandId.DeleteSchematicObject;
        public virtual bool IsSchematicMatchProperties => Id == (long)CommandId.SchematicMatchProperties;
        public virtual bool IsZoomToLinkedObjects => Id == (long)CommandId.ZoomToLinkedObjects;
        public virtual bool IsSynchParameters => Id == (long)CommandId.SchematicSynchParameters;
        public virtual bool IsRepairSchematicLinks => Id == (long)CommandId.RepairSchematicLinks;
        public virtual bool IsMoveSchematicObject => Id == (long)CommandId.MoveSchematicObject;
        public virtual bool IsAlignSchematicObject => Id == (long)CommandId.AlignSchematicObject;
        public virtual bool IsShowOperationAreas => Id == (long)CommandId.ShowOperationAreas;
        public virtual bool IsHideOperationAreas => Id == (long)CommandId.HideOperationAreas;
        public virtual bool IsShowRiseArrows => Id == (long)CommandId.ShowRiseArrows;
        public virtual bool IsHideRiseArrows => Id == (long)CommandId.HideRiseArrows;
        public virtual bool IsSpaceIdaView => Id == (long)CommandId.SpaceIdaView;
        public virtual bool IsChangeSegmentOffset => Id == (long)CommandId.ChangeSegmentOffset;
        public virtual bool IsSplitSchematicObject => Id == (long)CommandId.SchematicSplitObject;
        /// <summary>
        /// IsProductionModelUpdater tests the enum member Prodmodelupdater, which is spelled
        /// differently from the property.
        /// </summary>
        public virtual bool IsProductionModelUpdater => Id == (long)CommandId.Prodmodelupdater;
        public virtual bool IsManageBackBoxes => Id == (long)CommandId.ManageBackBoxes;
        public virtual bool IsEditCableTrayFilling => Id == (long)CommandId.EditCableTrayFilling;
        public virtual bool IsUpdateCableTrayFilling => Id == (long)CommandId.UpdateCableTrayFilling;
        public virtual bool IsUnhideConduit => Id == (long)CommandId.UnhideConduit;
        public virtual bool IsPanelBorderArrows => Id == (long)CommandId.PanelBorderArrows;
        public virtual bool IsVerticalCrossing => Id == (long)CommandId.VerticalCrossing;
        /// <summary>
        /// IsMultiVerticalCrossing tests CommandId.MultiCrossing, not a member with "Vertical" in
        /// its name.
        /// </summary>
        public virtual bool IsMultiVerticalCrossing => Id == (long)CommandId.MultiCrossing;
        public virtual bool IsHorizontalCrossing => Id == (long)CommandId.HorizontalCrossing;
        public virtual bool IsMultiHorizontalCrossing => Id == (long)CommandId.MultiHorizontalCrossing;
        public virtual bool IsRigidToFlexPipe => Id == (long)CommandId.RigidToFlexPipe;
        public virtual bool IsCreateAndUpdateDeviceGrp => Id == (long)CommandId.CreateAndUpdateDeviceGroup;
        public virtual bool IsMoveSingleCircuit => Id == (long)CommandId.MoveSingleCircuit;
        public virtual bool IsMoveMultipleCircuits => Id == (long)CommandId.MoveMultipleCircuits;
        public virtual bool IsBendChanger => Id == (long)CommandId.BendChanger;
        public virtual bool IsComponentSizingVen => Id == (long)CommandId.ComponentSizingVent;
        public virtual bool IsComponentSizingPiping => Id == (long)CommandId.ComponentSizingPiping;
        /// <summary>
        /// Maps a command to a short note about the objects the command works on. The note is built
        /// from CRevString.localStr calls, each passed a number and English text. Several commands
        /// share the same number and text, so they show the same note.
        /// </summary>
        public static string CommandNotes(CommandId cmdId)
        {
            // Case labels with no statements fall through to the next return, so each group of
            // stacked labels shares one note.
            switch (cmdId)
            {
                case CommandId.ProductProperties:
                case CommandId.CreateSimilar:
                case CommandId.CreateUserSymbol:
                case CommandId.CloudProperties:
                    // The four commands grouped above all get the same "Single" note.
                    return CRevString.localStr(45002, "Single");
                case CommandId.SelectionFilter:
                    return CRevString.localStr(45020, "Multi");
                case CommandId.DialuxExport:
                    return CRevString.localStr(45004, "Spaces");
                case CommandId.UpdateCablePacket:
                    return CRevString.localStr(45038, "Conduits");
                case CommandId.UpdateWireData:
                    return CRevString.localStr(45028, "Wires");
                case CommandId.RunningIndexHide:
                    return CRevString.localStr(45008, "Text notes");
                case CommandId.SetCircuitProperties:
                case CommandId.ManageBackBoxes:
                    return CRevString.localStr(45010, "Electrical/tele/data/ba devices");
                case CommandId.SymbolOrganizer:
                    return CRevString.localStr(45012, "Electrical/tele/data/ba devices only");
                case CommandId.UpdateCircuitNumber:
                    return CRevString.localStr(45014, "Electrical/tele/data/ba devices or wires");
                case CommandId.ValveTool:
                    return CRevString.localStr(45022, "Heating radiators, hot water radiators");
                case CommandId.AirDeviceCon:
                    return CRevString.localStr(45030, "Air terminal, cooling beam, fan or AHU");
                case CommandId.PipeCon:
                    return CRevString.localStr(45032, "Radiators");
                case CommandId.SewerDeviceCon:
                    return CRevString.localStr(45034, "Single plumbing fixture in sanitary system");
                case CommandId.SprinklerCon:
                    return CRevString.localStr(45036, "Sprinklers");
                case CommandId.StdConnection:
                    return CRevString.localStr(45040, "Ducts, pipes or conduits");
                // This whole group returns an empty string, which is the same result as the
                // default branch. Listing these members does not change the output; it only shows
                // that these commands get no note.
                case CommandId.ChangeProperties:
                case CommandId.ThreeDBox:
                case CommandId.Bom:
                case CommandId.TagTool:
                case CommandId.PovAutomatic:
                case CommandId.FindAndReplace:
                case CommandId.SpreadSheetExport:
                case CommandId.UpdateParameters:
                case CommandId.MergeParameters:
                case CommandId.LegendTool:
                case CommandId.RunningIndexInsert:
                case CommandId.RunningIndexRemove:
                case CommandId.RunningIndexShow:
                    // An empty note leaves Text2 blank for these commands.
                    return "";
                case CommandId.SplitSegments:
                case CommandId.ChangeSegmentOffset:
                    return CRevString.localStr(45016, "Ducts/pipes/cabletrays/conduits");
                // Linking and unlinking spaces use the same number and text (45004) as
                // DialuxExport and SpaceIdaView, so all four show the same note.
                case CommandId.LinkSpacesToSwitchboards:
                case CommandId.UnlinkSpacesToSwitchboards:
                    return CRevString.localStr(45004, "Spaces");
                case CommandId.ShowOperationAreas:
                case CommandId.HideOperationAreas:
                    // Two localized strings are joined with a comma and a space. For example, if
                    // both come back as their English text, the note reads
                    // "Electrical/tele/data/ba devices, Sprinklers".
                    return CRevString.localStr(45010, "Electrical/tele/data/ba devices") + ", " + CRevString.localStr(45036, "Sprinklers");
                case CommandId.ShowRiseArrows:
                case CommandId.HideRiseArrows:
                    return "";
                case CommandId.SpaceIdaView:
                    return CRevString.localStr(45004, "Spaces");
                case CommandId.SchematicSplitObject:
                    return CRevString.localStr(66106, "Single schematic duct/pipe/wire line");
                case CommandId.Prodmodelupdater:
                    return CRevString.localStr(40130, "Ducts and duct fittings");
                case CommandId.SchematicMatchProperties:
                    return CRevString.localStr(45041, "Single schematic line or symbol");
                // MultiCrossing and MultiHorizontalCrossing each return the same 45016 note as
                // SplitSegments and ChangeSegmentOffset.
                case CommandId.MultiCrossing:
                    return CRevString.localStr(45016, "Ducts/pipes/cabletrays/conduits");
                case CommandId.MultiHorizontalCrossing:
                    return CRevString.localStr(45016, "Ducts/pipes/cabletrays/conduits");
                case CommandId.CreateAndUpdateDeviceGroup:
                    // This joins the shared devices note (45010) with a separate "Circuits" string
                    // (74811), using the same comma-and-space format as the operation-areas case.
                    return CRevString.localStr(45010, "Electrical/tele/data/ba devices") + ", " + CRevString.localStr(74811, "Circuits");
                case CommandId.BendChanger:
                    // Only the bend changer gets this note about drainage pipe bends at 90, 45 and
                    // 30 angles.
                    return CRevString.localStr(75822, "Drainage pipe bends with 90, 45 and 30 angles.");
                case CommandId.ComponentSizingVent:
                    return CRevString.localStr(75623, "Duct accessories");
                case CommandId.ComponentSizingPiping:
                    return CRevString.localStr(75624, "Pipe accessories");
                // Any command not listed, including ones added to the enum later, falls here and
                // gets an empty note, so an item for it shows no Text2.
                default:
                    return "";
            }
        }
    }
}
