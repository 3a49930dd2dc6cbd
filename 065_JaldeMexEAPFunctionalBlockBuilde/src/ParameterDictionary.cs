using System.Linq;
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using JaldeMex.EAP.Common;

    /// <summary>
    /// Class to represent ParameterDictionary
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    public class ParameterDictionary<TKey> : IDictionary<TKey, string>
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        private ParameterDictionary()
        {
            // Seeds one key per enum member with an empty string, so Keys and Count are fixed by
            // TKey; an enum with two members sharing a value makes Add throw.
            var keys = EnumUtil.Instance.GetValues<TKey>();
            var dict = new Dictionary<TKey, string>();
            foreach (var key in keys)
            {
                dict.Add(key, string.Empty);
            }
            // Values stay writable through the indexer; only adding, removing and clearing are
            // blocked, so IsReadOnly reports true while values still change.
            _dictionary = dict;
        }
        
        /// <summary>
        /// Dictionary to hold key & Value
        /// </summary>
        private readonly IDictionary<TKey, string> _dictionary;

        /// <summary>
        /// Returns the singleton instance of this class
        /// </summary>
        public static ParameterDictionary<TKey> Instance
        {
            get
            {
                return ThreadSafeSingleton<ParameterDictionary<TKey>>.Instance;
            }
        }

        /// <summary>
        /// To get string dictionary from and enum dictionary
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetStringDictionary()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (var kvp in this._dictionary)
            {
                // Keys become enum member names via ToString; the copy is a snapshot, so later
                // writes to this dictionary do not reach it.
                dictionary.Add(kvp.Key.ToString(), kvp.Value);
            }
            return dictionary;
        }

        #region IDictionary<TKey,string> Members

        /// <summary>
        /// As it is readonly dictionary not implemented
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void IDictionary<TKey, string>.Add(TKey key, string value)
        {
            // The explicit implementation hides Add from the class's own members; it can be
            // reached only through IDictionary, and it always throws NotSupportedException.
            throw ReadOnlyException();
        }
               
        /// <summary>
        /// To check the key is available
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        /// <summary>
        /// Returns the keys of the dictionary
        /// </summary>
        public ICollection<TKey> Keys
        {
            get { return _dictionary.Keys; }
        }

        /// <summary>
        /// As it is readonly dictionary not implemented
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool IDictionary<TKey, string>.Remove(TKey key)
        {
            throw ReadOnlyException();
        }
                
        /// <summary>
        /// Gets value specific to a key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValue(TKey key, out string value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Gets the values of teh dictionary
        /// </summary>
        public ICollection<string> Values
        {
            get { return _dictionary.Values; }
        }


        /// <summary>
        /// Gets the value of specific key from the dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string this[TKey key]
        {
            // Reading a key that is not present throws KeyNotFoundException; TryGetValue avoids
            // that.
            get { return _dictionary[key]; }
            set { _dictionary[key] = value; }
        }

        /// <summary>
        /// gets and set the value of a specific key.
        /// Keys cannot be added or removed, but values of existing keys can be set
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string IDictionary<TKey, string>.this[TKey key]
        {
            get { return this[key]; }
            // The explicit interface setter writes straight through, matching the public indexer.
            set { _dictionary[key] = value; }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,string>> Members

        /// <summary>
        /// As it is readonly dictionary not implemented
        /// </summary>
        /// <param name="item"></param>
        void ICollection<KeyValuePair<TKey, string>>.Add(KeyValuePair<TKey, string> item)
        {
            throw ReadOnlyException();
        }

        /// <summary>
        /// As it is readonly dictionary not implemented
        /// </summary>
        void ICollection<KeyValuePair<TKey, string>>.Clear()
        {
            throw ReadOnlyException();
        }

        /// <summary>
        /// Checks whether a pair is available in dictionary
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(KeyValuePair<TKey, string> item)
        {
            return _dictionary.Contains(item);
        }

        /// <summary>
        /// COpy the content of the dictionary to another array
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(KeyValuePair<TKey, string>[] array, int arrayIndex)
        {
            _dictionary.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// GEts the size of the dictionary
        /// </summary>
        public int Count
        {
            get { return _dictionary.Count; }
        }

        /// <summary>
        /// Represents whether the dictionary is readonly in nature
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// As it is readonly dictionary not implemented
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool ICollection<KeyValuePair<TKey, string>>.Remove(KeyValuePair<TKey, string> item)
        {
            throw ReadOnlyException();
        }

        #endregion

        #region IEnumerable<KeyValuePair<TKey,string>> Members

        /// <summary>
        /// Gets the Enumerator 
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<TKey, string>> GetEnumerator()
        {
            // Enumeration order follows the underlying Dictionary and is not guaranteed to match
            // the order in which the enum declares its members.
            return _dictionary.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Gets the Enumerator
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// readonly exception init
        /// </summary>
        /// <returns></returns>
        static Exception ReadOnlyException()
        {
            // Returns rather than throws, so callers write throw ReadOnlyException(), which lets
            // bool members like Remove compile without a return statement.
            return new NotSupportedException("This dictionary is read-only");
        }

    }
}
