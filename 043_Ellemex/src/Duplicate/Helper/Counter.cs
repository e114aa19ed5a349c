/*
 * Keeps named integer tallies in one dictionary that every caller reaches through a lazily created
 * shared instance, so all code using the same name updates the same count. Add creates a missing
 * name at the added amount. Minus and GetCount throw for a name that has never been counted.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Duplicate.Helper
{
    public class Counter
    {
        private static Counter instance;

        public static Counter Instance
        {
            get
            {
                if (instance == null)
                    instance = new Counter();
                return instance;
            }
        }

        /// <summary>
        /// Keys use the dictionary's default ordinal string comparison, so names that differ only
        /// in case are separate counters.
        /// </summary>
        private Dictionary<string, int> counters = new Dictionary<string, int>();
        public void Reset(string name)
        {
            if (!counters.ContainsKey(name))
                counters.Add(name, 0);
            counters[name] = 0;
        }
        /// <summary>
        /// Example: Add("x") on an unseen name returns 1, and a following Add("x", 4) returns 5.
        /// </summary>
        public int Add(string name, int num = 1)
        {
            if (!counters.ContainsKey(name))
                counters.Add(name, num);
            else
                counters[name] += num;
            return counters[name];
        }

        public int Minus(string name, int num = 1)
        {
            if (!counters.ContainsKey(name))
                throw new Exception("the key of value you want to handle is not exist");
            counters[name] -= num;
            return counters[name];
        }

        public int GetCount(string name)
        {
            if (counters.ContainsKey(name))
                return counters[name];
            throw new Exception(String.Format("haven't counted this item by {0}", name));
        }
    }
}
