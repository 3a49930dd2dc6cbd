/*
 * Formats the arguments with string.Format, which throws on a malformed format, and writes the
 * text with MTrace.Note.
 */
namespace Welvidor.RevitCommonUtils.Trace
{
    public static partial class MTrace
    {
        /// <summary>A note, formatted.</summary>
        public static void WriteLine(string format, params object[] args)
        {
            WriteLine(Note, string.Format(format, args));
        }
    }
}
