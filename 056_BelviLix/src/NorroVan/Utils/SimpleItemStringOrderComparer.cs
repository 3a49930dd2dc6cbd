/*
 * Comparers for sorting item lists that pass text to SafeNativeMethods.StrCmpLogicalW and compare
 * doubles with double.CompareTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NorroVan.Utils
{
    public sealed class SimpleItemStringOrderComparer : IComparer
    {
        public static int CompareNatural(string a, string b)
        {
            return SafeNativeMethods.StrCmpLogicalW(a, b);
        }

        public int Compare(object a, object b)
        {
            // For two SimpleItemData items, Display is compared, read through the PropertyInfo of
            // a's type for both objects, with null values compared as empty strings. Any other
            // pair is compared by ToString.
            if (a is NorroVan.Models.SimpleItemData && b is NorroVan.Models.SimpleItemData)
            {
                var propA = a.GetType().GetProperty("Display");
                if (propA != null)
                {
                    string valA = propA.GetValue(a)?.ToString() ?? "";
                    string valB = propA.GetValue(b)?.ToString() ?? "";
                    return SafeNativeMethods.StrCmpLogicalW(valA, valB);
                }
            }
            return SafeNativeMethods.StrCmpLogicalW(a?.ToString(), b?.ToString());
        }
    }

    public class DoubleOrderComparer : IComparer, IComparer<double>
    {
        public int Compare(object a, object b)
        {
            // Non-double objects fall back to the text comparison.
            if (a is double da && b is double db)
            {
                return da.CompareTo(db);
            }
            return SafeNativeMethods.StrCmpLogicalW(a?.ToString(), b?.ToString());
        }

        /// <summary>
        /// double.CompareTo sorts NaN before every other value.
        /// </summary>
        public int Compare(double x, double y)
        {
            return x.CompareTo(y);
        }
    }
}
