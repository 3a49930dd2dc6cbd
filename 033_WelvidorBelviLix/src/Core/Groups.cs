/*
 * Gives the ribbon's pulldown groups constant names, each a compile-time alias of a CommandGroupId
 * value.
 */
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The command groups of the ribbon's pulldown buttons.
    /// </summary>
    public static class Groups
    {
        /// <summary>
        /// The constant names don't always match the aliased member; for example, EXCELIFC is
        /// SpreadSheet, so read the right-hand side when tracing a group.
        /// </summary>
        public const CommandGroupId HELP = CommandGroupId.Help;
        public const CommandGroupId PROVFORBUILDERSWORK = CommandGroupId.Pov;
        public const CommandGroupId IFC_GROUP = CommandGroupId.Ifc;
        public const CommandGroupId CLEARANCE = CommandGroupId.ClearanceAnalyzis;
        public const CommandGroupId EXCELIFC = CommandGroupId.SpreadSheet;
        public const CommandGroupId SPACEIFORMATION_GROUP = CommandGroupId.SpaceInformation;
        public const CommandGroupId BILLOF_MATERIAL = CommandGroupId.BillOfMaterials;
    }
}
