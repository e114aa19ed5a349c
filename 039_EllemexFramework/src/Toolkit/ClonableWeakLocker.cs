/*
 * Lets only one holder at a time own a value of T. The first locker built for a value owns it and
 * sets its count to 1 in a registry, which one lock guards and which is shared by every locker of
 * the same T. Clones of an owner raise that count, and each Dispose of an owner lowers it.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.Toolkit
{
    sealed class ClonableWeakLocker<T> : IDisposable
    {
        readonly T theT;
        static object mutex = new Object();
        static readonly Dictionary<T, int> registry = new Dictionary<T, int>();

        public ClonableWeakLocker(T t)
        {
            this.theT = t;
            lock (mutex)
            {
                Owns = !registry.ContainsKey(theT);
                if (Owns) registry[theT] = 1;
            }
        }

        ClonableWeakLocker(ClonableWeakLocker<T> proto)
        {
            theT = proto.theT;
            lock (mutex)
            {
                Owns = proto.Owns;
                if (Owns)
                    registry[theT]++;
            }
        }

        public ClonableWeakLocker<T> Clone() => new ClonableWeakLocker<T>(this);

        public void Dispose()
        {
            lock (mutex)
            {
                // When the count reaches zero the entry is removed, so the next new locker for
                // that value owns it again.
                if (Owns && --registry[theT] == 0)
                    registry.Remove(theT);
            }
        }

        public bool Owns { get; private set; }
    }
}
