// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.SystemParameters, the screen the dialogs centre on.
namespace System.Windows
{
    public static class SystemParameters
    {
        /// <summary>The work area of the primary screen (no screen here: a 1920 x 1040 one).</summary>
        public static Rect WorkArea => new Rect(0, 0, 1920, 1040);
    }
}
