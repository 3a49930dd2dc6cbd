/*
 * Gathers the numeric text ids for the developer tools' buttons as int constants for the localStr
 * lookup.
 */
namespace Welvidor.BelviLix
{
    /// <summary>
    /// Text ids of the developer tools' buttons; the number is in each name.
    /// </summary>
    public static class CommandResourceStringId
    {
        /// <summary>
        /// Each tool name appears twice, with ids two apart, as with 56954 and 56956; each value
        /// must keep matching the number in its name.
        /// </summary>
        public const int ID56954__PREVIEW_TOOL = 56954;
        public const int ID56956__PREVIEW_TOOL = 56956;
        public const int ID56962__3RD_PARTY_RFA_EDITING_TOOL = 56962;
        public const int ID56964__3RD_PARTY_RFA_EDITING_TOOL = 56964;
        public const int ID56970__INSTANCE_TOOL = 56970;
        public const int ID56972__INSTANCE_TOOL = 56972;
        public const int ID56980__QMODEL_EXTRACTOR = 56980;
        public const int ID56982__QMODEL_EXTRACTOR = 56982;
        public const int ID56988__SAVE_VIRTUAL_DB = 56988;
        public const int ID56990__SAVE_VIRTUAL_DB = 56990;
        public const int ID56996__UNREGISTER_PARAM = 56996;
        public const int ID56998__UNREGISTER_PARAM = 56998;
    }
}
