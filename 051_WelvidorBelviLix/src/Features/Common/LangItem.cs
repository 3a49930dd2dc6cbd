namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Text ids of the connection node link's prompts and messages.
    /// </summary>
    public static class LangItem
    {
        public const int id_m_link_select_duct_open_end = 79201;
        public const int id_m_link_select_pipe_open_end = 79202;
        public const int id_m_link_only_between_project = 79203;
        public const int id_m_ask_link_type_from_unclear = 79204;
    }
}
