using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace JaldeMex.SRP.Integration.Core
{
    /// <summary>
    /// String Extensions
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Converts to SecureString.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">value</exception>
        public static SecureString ToSecureString(this IEnumerable<char> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var secure = new SecureString();

            foreach (var c in value.ToArray()) { secure.AppendChar(c); }

            // Read-only so callers cannot append to or change the protected value.
            secure.MakeReadOnly();

            return secure;
        }

        /// <summary>
        /// Unwraps the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">value</exception>
        public static string UnWrap(this SecureString value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var valuePtr = IntPtr.Zero;

            try
            {
                valuePtr = Marshal.SecureStringToCoTaskMemUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                // The unmanaged copy is wiped, but the returned managed string still holds the
                // plain text.
                Marshal.ZeroFreeCoTaskMemUnicode(valuePtr);
            }
        }

        /// <summary>
        /// Determines whether the secure value is null or is empty.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>True</c> if the value is null or empty; <c>false</c> otherwise.</returns>
        public static bool IsNullOrEmpty(this SecureString value)
        {
            // A null value counts as empty.
            return value == null || value.Length == 0;
        }

        /// <summary>
        /// Determines whether the value matches the other string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="other">The other string.</param>
        public static bool Matches(this SecureString value, SecureString other)
        {
            if (value == null && other == null)
            {
                return true;
            }
            else if (value == null || other == null)
            {
                return false;
            }
            else if (value.Length != other.Length)
            {
                return false;
            }
            else if (value.Length == 0 && other.Length == 0)
            {
                return true;
            }

            // The pointers start at Zero so the finally block has a defined value if marshalling
            // throws.
            var valuePtr = IntPtr.Zero;
            var otherPtr = IntPtr.Zero;

            // Both start non-zero so the zero check lets the first pass of the loop run.
            var charValue = (short)1;
            var charOther = (short)1;
            var i = 0;

            try
            {
                valuePtr = Marshal.SecureStringToCoTaskMemUnicode(value);
                otherPtr = Marshal.SecureStringToCoTaskMemUnicode(other);

                // The length is in chars and each UTF-16 char is two bytes, so a length of 3 reads
                // byte offsets 0, 2 and 4.
                while (i < value.Length << 1 && charValue != 0 && charOther != 0)
                {
                    charValue = Marshal.ReadInt16(valuePtr, i);
                    charOther = Marshal.ReadInt16(otherPtr, i);
                    i += 2;

                    if (charValue != charOther)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                // Both unmanaged plain-text copies are zeroed before they are freed, even when the
                // loop returns early.
                Marshal.ZeroFreeCoTaskMemUnicode(valuePtr);
                Marshal.ZeroFreeCoTaskMemUnicode(otherPtr);
            }

            return true;
        }

        /// <summary>
        /// Determines whether string a valid http url.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>True</c> if the url is valid; <c>false</c> otherwise.</returns>
        public static bool IsValidHttpUrl(this string value)
        {
            Uri uri;
            // Only absolute http or https addresses pass, so relative paths and other schemes
            // return false.
            return Uri.TryCreate(value, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp);
        }

        /// <summary>
        /// base64encode text
        /// </summary>
        /// <param name="plainText">The plain text.</param>
        /// <returns>
        /// base64 encoded string
        /// </returns>
        public static string Base64Encode(this string plainText)
        {
            // Text is encoded as UTF-8 first, so "abc" gives "YWJj".
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }
    }
}
