/*
 * Walks both strings with separate indexes: where both sit on a digit, the whole digit runs
 * compare as numbers, and otherwise single characters compare in the current culture with case
 * ignored. The object overload compares ToString texts, and null sorts before any string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Welvidor.WPFAPI.Utils
{
    /// <summary>
    /// Orders strings as people read them: runs of digits compare by their number, so "A2" comes
    /// before "A10"; other characters compare case aside.
    /// </summary>
    public class NaturalStringOrderComparer : IComparer<string>, IComparer
    {
        public int Compare(string x, string y) => CompareNatural(x, y);

        public int Compare(object x, object y) => CompareNatural(x?.ToString(), y?.ToString());

        public static int CompareNatural(string x, string y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped; then the longer run is the larger number and runs
                    // of equal length compare digit by digit, so no parsing or overflow is
                    // involved: "10" beats "9" on length, while "007" and "7" tie and the scan
                    // goes on.
                    string a = x.Substring(si, i - si).TrimStart('0'), b = y.Substring(sj, j - sj).TrimStart('0');
                    int order = a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
                    if (order != 0)
                        return order;
                }
                else
                {
                    int order = string.Compare(x[i].ToString(), y[j].ToString(), CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
                    if (order != 0)
                        return order;
                    i++;
                    j++;
                }
            }
            // When one string runs out, the one with more left is larger, so "A" comes before
            // "A1"; equal leftovers give 0, so "a01" and "A1" compare equal.
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
