/*
 * Two helpers: a chunked stream copy used to save downloads, and a decoder that turns %XX escapes
 * in a URL back into characters.
 */
namespace CheckForUpdatesLib
{
    using System.IO;

    public class Utility
    {
        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0. It neither flushes nor closes either
        /// stream, which the caller must do.
        /// </summary>
        public static void StreamCopy(Stream input, Stream output)
        {
            int numBytes = 0;
            byte[] buf = new byte[4096];

            while ((numBytes = input.Read(buf, 0, 4096)) > 0)
            {
                output.Write(buf, 0, numBytes);
            }
        }

        /// <summary>
        /// Each % followed by two hex digits becomes the character with that code, so a%2Fb gives
        /// a/b. A % not followed by two valid hex digits is left out, and the characters after it
        /// are read as usual. Each escape maps to one char, so %C3%A9 gives two chars, not one.
        /// </summary>
        public static string HttpUrlDecode(string url)
        {
            int streamLength = 0;
            int i = 0;
            char[] processedChars = url.ToCharArray();
            char[] result = new char[url.Length];

            for (; i < url.Length; i++)
            {
                if (processedChars[i] == '%')
                {
                    if (i + 2 < url.Length)
                    {
                        char a = processedChars[i + 1];
                        char b = processedChars[i + 2];
                        int a1 = HexCharToInt32(a);
                        int b1 = HexCharToInt32(b);

                        if (a1 > 0)
                        {
                            a1 = a1 * 16;
                        }

                        if (a1 >= 0 && b1 >= 0)
                        {
                            a1 += b1;
                            result[streamLength++] = (char)a1;
                            i += 2;
                        }
                    }
                }
                else
                {
                    result[streamLength++] = processedChars[i];
                }
            }

            return new string(result, 0, streamLength);
        }

        /// <summary>
        /// Returns the value of one hex digit in either letter case, or -1 for any other character.
        /// </summary>
        private static int HexCharToInt32(char hex)
        {
            int ret = -1;
            int c = (int)hex;

            if (c >= (int)'0' && c <= (int)'9')
            {
                ret = c - (int)'0';
            }

            if (c >= (int)'a' && c <= (int)'f')
            {
                ret = c - (int)'a' + 10;
            }

            if (c >= (int)'A' && c <= (int)'F')
            {
                ret = c - (int)'A' + 10;
            }

            return ret;
        }
    }
}
