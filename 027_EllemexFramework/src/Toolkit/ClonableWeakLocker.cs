using System;
using System.Collections.Generic;

namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// Provides a weak indicator functionality. The typical usage is:
    /// using(var locker = new ClonableWeakLocker&lt;T&gt;(someObject))
    /// The locker object can be copied and moved. It counts how many times some object is locked but owns the lock only for the first time.
    /// This means - when <see cref="Dispose()"/> is called it decrements the overall lock count for that object and removes the indication
    /// of the lock if the count reverts to 0.
    /// </summary>
    /// <typeparam name="T">The type of the indicated object. This can be any type but it must fulfill one criterion - 
    /// the object equality must be defined as a mathematical equivalence relation.</typeparam>
    internal sealed class ClonableWeakLocker<T> : IDisposable
    {
        private readonly T theT;

        private static readonly object mutex = new object();
        /// <summary>
        /// The registry is static for each T and is shared across threads under the mutex. Keys use
        /// T's equality, so equal but distinct objects share one lock.
        /// </summary>
        private static readonly Dictionary<T, int> registry = new Dictionary<T, int>();

        /// <summary>
        /// Creates new locker that indicates the lock over <see paramref="t"/>
        /// </summary>
        /// <param name="t">The object that is locked. This must be the instance on which the indication takes place.</param>
        public ClonableWeakLocker(T t)
        {
            theT = t;
            lock (mutex)
            {
                // Only the first locker for an object owns it. Later lockers on the same object
                // have Owns false and do not change the count.
                Owns = !registry.ContainsKey(theT);
                if (Owns) registry[theT] = 1;
            }
        }

        private ClonableWeakLocker(ClonableWeakLocker<T> proto)
        {
            theT = proto.theT;
            lock (mutex)
            {
                Owns = proto.Owns;
                // A clone of an owning locker adds to the count, so the entry stays until every
                // owning copy has been disposed.
                if (Owns) ++registry[theT];
            }
        }

        public ClonableWeakLocker<T> Clone()
        {
            return new ClonableWeakLocker<T>(this);
        }

        public void Dispose()
        {
            lock (mutex)
            {
                if (Owns)
                {
                    // Disposing the same owning locker twice decrements the count twice.
                    int count = --registry[theT];
                    if (count == 0) registry.Remove(theT);
                }
            }
        }

        /// <summary>
        /// Indicates whether this locker indicates the lock
        /// </summary>
        public bool Owns { get; private set; }
    }
}
