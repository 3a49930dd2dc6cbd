/*
 * Ordered, mutable list of name/value pairs backed by a private List<WebPair> to which the IList
 * members delegate; pairs can be bulk-loaded from a NameValueCollection, a dictionary or another
 * pair sequence. Contains, IndexOf and Remove compare references, since WebPair does not override
 * Equals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace RestSharp.Authenticators.OAuth
{
    internal class WebPairCollection : IList<WebPair>
    {
        private List<WebPair> parameters;

        /// <summary>
        /// Case-sensitive ordinal match; returns null when no pair has the name and throws
        /// InvalidOperationException when two or more do.
        /// </summary>
        public virtual WebPair this[string name] => this.SingleOrDefault(p => p.Name.Equals(name));

        public virtual IEnumerable<string> Names =>
            from p in parameters
            select p.Name;

        public virtual IEnumerable<string> Values =>
            from p in parameters
            select p.Value;

        public virtual int Count => parameters.Count;

        public virtual bool IsReadOnly => false;

        public virtual WebPair this[int index] {
            get {
                return parameters[index];
            }
            set {
                parameters[index] = value;
            }
        }

        /// <summary>
        /// Shares the source's pair objects in a new list, unlike AddRange, which clones each pair.
        /// </summary>
        public WebPairCollection(IEnumerable<WebPair> parameters) => this.parameters = new List<WebPair>(parameters);

        /// <summary>
        /// Chaining to this() creates the backing list before pairs are added.
        /// </summary>
        public WebPairCollection(NameValueCollection collection)
            : this()
        {
            AddCollection(collection);
        }

        public virtual void AddRange(NameValueCollection collection)
        {
            AddCollection(collection);
        }

        private void AddCollection(NameValueCollection collection)
        {
            // The indexer joins repeated values with commas: a=1 and a=2 become one pair a with
            // value 1,2.
            parameters.AddRange(
                from key in collection.AllKeys
                select new WebPair(key, collection[key]));
        }

        public WebPairCollection(IDictionary<string, string> collection)
            : this()
        {
            AddCollection(collection);
        }

        public void AddCollection(IDictionary<string, string> collection)
        {
            parameters.AddRange(
                from key in collection.Keys
                select new WebPair(key, collection[key]));
        }

        public WebPairCollection() => parameters = new List<WebPair>(0);

        public WebPairCollection(int capacity) => parameters = new List<WebPair>(capacity);

        private void AddCollection(IEnumerable<WebPair> collection)
        {
            // Builds a fresh WebPair per item, so subclass instances such as WebParameter are
            // copied as plain WebPair.
            parameters.AddRange(
                from parameter in collection
                select new WebPair(parameter.Name, parameter.Value));
        }

        public virtual void AddRange(WebPairCollection collection)
        {
            AddCollection(collection);
        }

        public virtual void AddRange(IEnumerable<WebPair> collection)
        {
            AddCollection(collection);
        }

        public virtual void Sort(Comparison<WebPair> comparison)
        {
            // Sorts a copy, then swaps it in; List.Sort is unstable, so pairs that compare equal
            // may change relative order.
            var sortableParameters = new List<WebPair>(parameters);

            sortableParameters.Sort(comparison);

            parameters = sortableParameters;
        }

        public virtual bool RemoveAll(IEnumerable<WebPair> parametersToRemove)
        {
            // Materialized first so a lazy query over this same collection is fully read before
            // removals change the list.
            var removedParameters = parametersToRemove.ToArray();
            // The non-short-circuit & keeps removing after a miss; List.Remove drops only the
            // first reference match for each item.
            var allParametersWereRemoved = removedParameters.Aggregate(true, (current, parameter) => current & parameters.Remove(parameter));

            // Example: removing [a, x] with x absent removes a but returns false; an empty input
            // also returns false.
            return allParametersWereRemoved && removedParameters.Length > 0;
        }

        public virtual void Add(string name, string value)
        {
            var parameter = new WebPair(name, value);

            parameters.Add(parameter);
        }

        public virtual IEnumerator<WebPair> GetEnumerator() => parameters.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Stores the given reference without copying.
        /// </summary>
        public virtual void Add(WebPair parameter)
        {
            parameters.Add(parameter);
        }

        public virtual void Clear()
        {
            parameters.Clear();
        }

        public virtual bool Contains(WebPair parameter) => parameters.Contains(parameter);

        public virtual void CopyTo(WebPair[] parametersArray, int arrayIndex)
        {
            parameters.CopyTo(parametersArray, arrayIndex);
        }

        public virtual bool Remove(WebPair parameter) => parameters.Remove(parameter);

        public virtual int IndexOf(WebPair parameter) => parameters.IndexOf(parameter);

        public virtual void Insert(int index, WebPair parameter)
        {
            parameters.Insert(index, parameter);
        }

        public virtual void RemoveAt(int index)
        {
            parameters.RemoveAt(index);
        }
    }
}
