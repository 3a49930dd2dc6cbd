/*
 * Two layout positions for a range list: right or bottom.
 */
using System.Resources;

namespace Welvidor.BelviLix.GUI.UserControls
{
    public enum RangeListPosition
    {
        Right,
        Bottom,
    }
}
