using System.Collections.Generic;
using System.Linq;

namespace BraveRex
{
    /// <summary>
    /// A multiset that stores a count for each distinct item. A count of zero is never stored.
    /// </summary>
    public class Bag<T>
    {
        Dictionary<T, int> dictionary = new Dictionary<T, int>();
        /// <summary>
        /// Add one.
        /// </summary>
        public void Add(T item)
        {
            int number;
            if (dictionary.TryGetValue(item, out number))
                dictionary[item] = ++number;
            else
                dictionary[item] = 1;
        }
        /// <summary>
        /// Remove one, you need to have called Add at least as many times.
        /// </summary>
        public void Remove(T item)
        {
            int number;
            if (dictionary.TryGetValue(item, out number))
            {
                if (number == 1)
                    dictionary.Remove(item);
                else if (number > 0)
                    dictionary[item] = --number;
                else
                    throw new System.IO.InvalidDataException("Bag<T> trying to remove a non-existing item location 1.");
            }
            else
                throw new System.IO.InvalidDataException("Bag<T> trying to remove a non-existing item, location 2.");
        }

        /// <summary>
        /// Get the number of items, or 0 if it doesn't exists.
        /// </summary>
        public int HowMany(T item)
        {
            // For an absent item, TryGetValue sets number to 0, which is returned.
            int number;
            dictionary.TryGetValue(item, out number);
            return number;
        }

        /// <summary>
        /// Get the number of entries already added, can be useful to iterate through all the different entries.
        /// </summary>
        public int NumberOfDifferentEntries { get { return dictionary.Count; } }

        /// <summary>
        /// Get the number of entries: 1+1+2+1 == 5
        /// </summary>
        public int Count
        {
            // Sums all counts on every call. For example, counts 1, 1, 2 and 1 give 5.
            get { return dictionary.Values.Sum(); }
        }
    }
}
