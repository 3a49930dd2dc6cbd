/*
 * Converts text to and from Base64 over its UTF-8 bytes. A null, empty or whitespace-only input
 * returns null in both directions rather than an empty string. For example, "hi" encodes to "aGk="
 * and decodes back to "hi".
 */
using System;
using System.Text;

namespace DalneNex.Authentication.Common.Helpers
{
    internal static class Base64
    {
        /// <summary>
        /// Encodes given string to use UTF8.GetBytes.
        /// </summary>
        /// <param name="plainText">Text to encode.</param>
        /// <returns>Base64Encoded string</returns>
        public static string Base64Encode(string plainText)
        {
            // Whitespace-only text such as "  " also returns null, so it is never encoded.
            if (string.IsNullOrWhiteSpace(plainText))
            {
                return null;
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        /// <summary>
        /// Decodes base64 as UTF8.GetString
        /// </summary>
        /// <param name="base64EncodedData">Data to decode.</param>
        /// <returns>Decoded string.</returns>
        public static string Base64Decode(string base64EncodedData)
        {
            if (string.IsNullOrWhiteSpace(base64EncodedData))
            {
                return null;
            }
            // Throws FormatException when the input is not valid Base64; the exception is not
            // caught here.
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            // Decoding bytes that are not valid UTF-8 does not throw; they come back as
            // replacement characters.
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }
}
