namespace Welvidor.BelviLix.Utils
{
    /// <summary>
    /// Ids of the tool bar buttons (each button of a tool bar has its own).
    /// </summary>
    public static class ToolBarCatalog
    {
        public const int sid_map_ChangeBend_SingleSelectingMode = 1;
        public const int sid_map_ChangeBend_MultipleSelectingMode = 2;
        public const int sid_map_ChangeBend_Replace90to2x45And200mm = 3;
        public const int sid_map_ChangeBend_Replace90to2x45 = 4;
        public const int sid_map_ChangeBend_Replace90to3x30 = 5;
        public const int sid_map_ChangeBend_Replace2x45to90 = 6;
        public const int sid_map_ChangeBend_Replace3x30to90 = 7;
        public const int sid_map_miscCmds_difftypes = 8;
        public const int sid_map_miscCmds_Cancel = 9;
        public const int sid_miscCmds_Close = 10;
    }
}
