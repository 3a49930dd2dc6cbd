// BelviLix element and calculation layer (Welvidor.BelviLix): values the add-in's tools share, such as the ids of the tool bar buttons.
namespace Welvidor.BelviLix
{
    public static class CRevGlobals
    {
        /// <summary>The ids of a tool bar's buttons; the close button is -1, as the other tool bars number it.</summary>
        public enum ButtonId
        {
            CLOSE = -1,
            BUTTON1 = 0,
            BUTTON2 = 1,
            BUTTON3 = 2,
            SETTINGS = 10,
            HELP = 11,
        }
    }
}
