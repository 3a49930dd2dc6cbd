// BelviLix element and calculation layer (Welvidor.BelviLix): debug-build checks of the add-in.
using System.Diagnostics;

namespace Welvidor.BelviLix
{
    public static class CRevDebug
    {
        /// <summary>Reports a broken assumption in a debug build; a release build goes on.</summary>
        [Conditional("DEBUG")]
        public static void Fail(string message) => Debug.Fail(message);
    }
}
