namespace Ellemex.Framework.MediaLibrary.Extensions
{
    using System;
    using System.Collections.ObjectModel;

    public static class CollectionExtensions
    {
        /// <summary>
        /// Runs the action on each item of the collection (such as the indexed folders), in order.
        /// </summary>
        public static void ForEach<T>(this Collection<T> items, Action<T> action)
        {
            if (items == null) throw new ArgumentNullException("items");
            if (action == null) throw new ArgumentNullException("action");
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
