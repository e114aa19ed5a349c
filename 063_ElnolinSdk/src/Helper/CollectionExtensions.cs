using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnolin.Sdk.Helper
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Fügt Items eine Liste zu einer anderen hinzu.
        /// Die Sortierung bleibt erhalten, wenn <paramref name="targetItems"/> bereits sortiert ist.
        /// </summary>
        /// <param name="targetItems"></param>
        /// <param name="sourceItems"></param>
        /// <param name="comparer">Vergleichsmethode überprüft 2 Items: Item aus target- und source-Datenbestand. Gibt true zurück, wenn Item einzuordnen, ist</param>
        /// <returns></returns>
        public static IEnumerable<T> AddItems<T>(this IList<T> targetItems, IEnumerable<T> sourceItems, Func<T, T,bool> comparer)
        {
            // comparer(targetItem, sourceItem) returns true when sourceItem goes before
            // targetItem. sourceItems must be sorted the same way, because the search resumes
            // after the last insert. Example: target [1,3,5], source [2,4,6] and comparer t > s
            // give [1,2,3,4,5,6].
            if (targetItems == null)
                throw new ArgumentNullException("targetItems");
            if (sourceItems == null)
                throw new ArgumentNullException("sourceItems");
            if (comparer == null)
                throw new ArgumentNullException("comparer");

            using (var sourceItemsIterator = sourceItems.GetEnumerator())
            {
                int insertIndex = 0;

                while (sourceItemsIterator.MoveNext())
                {
                    while (insertIndex<targetItems.Count())
                    {
                        if (comparer.Invoke(targetItems[insertIndex], sourceItemsIterator.Current))
                        {
                            targetItems.Insert(insertIndex, sourceItemsIterator.Current);

                            // Step past the inserted item so the next source item is compared from
                            // the following position.
                            insertIndex++;
                            break;
                        }

                        insertIndex++;
                    }

                    // Sollte bis zum Ende kein geeigneter Einfügepunkt gefunden werden, dann wird am Ende eingefügt.
                    if (insertIndex >= targetItems.Count())
                    {
                        // The current item is added first, then all remaining ones. The break then
                        // ends the outer loop with the enumerator exhausted. An empty target gets
                        // every source item appended.
                        do
                        {
                            targetItems.Add(sourceItemsIterator.Current);
                        }
                        while (sourceItemsIterator.MoveNext());
                        break;
                    }
                }
            }

            // The same list instance is returned, now changed in place.
            return targetItems;
            
        }
    }
}
