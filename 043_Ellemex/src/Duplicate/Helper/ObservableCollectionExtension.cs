/*
 * Removes every element matching a predicate from an ObservableCollection and returns how many
 * were removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ellemex.Duplicate.Helper
{
    public static class ObservableCollectionExtension
    {
        public static int RemoveAll<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // Matches are copied first because removing items while enumerating the collection
            // would throw.
            var itemsToRemove = coll.Where(condition).ToList();

            foreach (var itemToRemove in itemsToRemove)
            {
                coll.Remove(itemToRemove);
            }

            return itemsToRemove.Count;
        }
    }
}
