/*
 * Turns a search item's semicolon-separated id into a product id and a preview file name, and
 * orders search items by code. productId reads one field of the split id, previewFileName cleans
 * that id into a ".png" name, and Compare is the ordering Array.Sort uses when fetched sub-nodes
 * are sorted.
 */
using System;
using System.Collections.Generic;
using MagiQpdSrv;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace BelviLix.Plugins.SH.UI.Common
{
    class CProductItemUtils : IComparer
    {
        #region Static methods
        /// <summary>
        /// Returns "" for an item that is not a family, sub-family or size, for an id with too few
        /// fields, and for a size id whose field at index 3 is not an integer.
        /// </summary>
        public static string productId(CProductSearchItem psi)
        {
            if (psi.isProductFamily() ||
                psi.isProductSubFamily() ||
                psi.isProductSize())
            {
                string[] splits = psi.id.Split(';');

                try
                {
                    if (psi.isProductSize() == true)
                    {
                        int nParam = -1;
                        // Example: the size id "a;b;c;2;d;e" parses 2 and returns "e" from index
                        // 5, while "a;b;c;4;d;e" returns "d" from index 4.
                        if (int.TryParse(splits[3], out nParam) == false)
                        {
                            return "";
                        }

                        if (nParam < 3) // old preview path
                            return splits[5];
                        else            // new
                            return splits[4];
                    }
                    else
                    {
                        return splits[4];
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        public static string previewFileName(CProductSearchItem psi)
        {
            return ReplaceIllegalFileNameChars(productId(psi)) + ".png";
        }
        #endregion

        #region IComparer Members

        public int Compare(object x, object y)
        {
            if ( !(x is CProductSearchItem) || !(y is CProductSearchItem))
            {
                throw new ArgumentException("Both arguments must be type of \"CProductSearchItem\"");
            }

            CProductSearchItem psi1 = x as CProductSearchItem;
            CProductSearchItem psi2 = y as CProductSearchItem;

            return psi1.code.CompareTo(psi2.code);
        }
        #endregion

        private static string ReplaceIllegalFileNameChars( string fileName )
        {
            string illegal = new string( Path.GetInvalidFileNameChars() ) + new string( Path.GetInvalidPathChars() );
            // Regex.Escape stops backslash, star or pipe being read as regex syntax inside the
            // character class, so each invalid character is simply removed: "AB:12/3" becomes
            // "AB123".
            Regex r = new Regex( string.Format( "[{0}]", Regex.Escape( illegal ) ) );
            return r.Replace( fileName, string.Empty );
        }
    }
}
