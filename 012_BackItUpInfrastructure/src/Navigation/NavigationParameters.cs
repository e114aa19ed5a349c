/*
 * Ordered list of string-keyed parameters, enumerated in insertion order. Keys are compared
 * ordinally (case-sensitive), duplicates are allowed, and lookup, Remove and Update act on the
 * first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BackItUp.Infrastructure.Navigation
{
    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        public object this[string key]
        {
            get
            {
                // Linear scan. A missing key returns null, the same as a key stored with a null
                // value.
                foreach (var entry in entries)
                {
                    if (String.Compare(entry.Key, key, StringComparison.Ordinal) == 0)
                    {
                        return entry.Value;
                    }
                }

                return null;
            }
        }

        public void Add(string key, object value)
        {
            entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public void Remove(string key)
        {
            var pair = new KeyValuePair<string, object>();

            foreach (var entry in entries)
            {
                if (String.Compare(entry.Key, key, StringComparison.Ordinal) == 0)
                {
                    pair = entry;
                    break;
                }
            }

            // With no match, pair keeps its default null key, so nothing is removed.
            if (!String.IsNullOrEmpty(pair.Key))
            {
                entries.Remove(pair);
            }
        }

        /// <summary>
        /// Removes the first match and appends, so the key moves to the end. For example,
        /// Add("a",1), Add("a",2), Update("a",3) leaves [(a,2),(a,3)], and this["a"] returns 2.
        /// </summary>
        public void Update(string key, object value)
        {
            this.Remove(key);
            this.Add(key, value);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
