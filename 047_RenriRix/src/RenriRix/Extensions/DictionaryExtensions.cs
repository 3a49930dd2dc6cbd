/*
 * Adds the increment to the count under a key, creating the entry at the increment when absent,
 * and returns the same dictionary; e.g. two default calls on one key give 2.
 */
using System.Collections.Generic;

namespace RenriRix.Extensions
{
    public static class DictionaryExtensions
    {
        public static Dictionary<T, int> IncreaseValue<T>(this Dictionary<T, int> dictionary, T key, int increment = 1)
        {
            if (dictionary.ContainsKey(key))
                dictionary[key] += increment;
            else
                dictionary.Add(key, increment);

            return dictionary;
        }
    }
}
