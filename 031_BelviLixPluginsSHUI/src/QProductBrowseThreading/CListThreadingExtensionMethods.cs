/*
 * Wraps each List<T>.Sort overload so that the InvalidOperationException raised when a comparison
 * throws, or when T has no default ordering, is swallowed. The list may then be left partly
 * sorted, and the caller gets no signal. Argument exceptions from the index and count overload
 * still propagate.
 */
using System;
using System.Collections.Generic;

namespace BelviLix.Plugins.SH.UI.QProductBrowseThreading
{
    internal static class CListThreadingExtensionMethods
    {
        public static void threadAbortSafeSort<T>(this List<T> list)
        {
            try
            {
                list.Sort();
            }
            catch(InvalidOperationException)
            {
            }
        }

        public static void threadAbortSafeSort<T>(this List<T> list, Comparison<T> comparison)
        {
            try
            {
                list.Sort(comparison);
            }
            catch (InvalidOperationException)
            {
            }
        }

        public static void threadAbortSafeSort<T>(this List<T> list, IComparer<T> comparer)
        {
            try
            {
                list.Sort(comparer);
            }
            catch (InvalidOperationException)
            {
            }
        }

        public static void threadAbortSafeSort<T>(this List<T> list, int index, int count, IComparer<T> comparer)
        {
            try
            {
                list.Sort(index, count, comparer);
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
