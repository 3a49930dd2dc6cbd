// BelviLix element and calculation layer (XATRULIB): the answers of a yes/no/cancel message, as CRevUIUtils.yesNoCancelMsg gives them.
namespace XATRULIB
{
    public static class Constants
    {
        public const int IDCANCEL = 2;
        public const int IDYES = 6;
        public const int IDNO = 7;
    }
}
