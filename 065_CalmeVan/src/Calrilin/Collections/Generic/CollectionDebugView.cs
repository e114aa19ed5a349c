namespace Calrilin.Collections.Generic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Provides the debugger display of a collection's items.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal sealed class CollectionDebugView<T>
    {
        /// <summary>
        /// Kept by reference, so the debugger always shows the current contents.
        /// </summary>
        private ICollection<T> _collection;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionDebugView&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="collection">The collection to display.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="collection"/> parameter cannot be null.</exception>
        public CollectionDebugView(ICollection<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");

            _collection = collection;
        }

        /// <summary>
        /// Gets a copy of the items of the collection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public T[] Items
        {
            get
            {
                // Taking a snapshot copy means changes made while inspecting in the debugger do
                // not affect the displayed array.
                T[] items = new T[_collection.Count];
                _collection.CopyTo(items, 0);
                return items;
            }
        }
    }
}
