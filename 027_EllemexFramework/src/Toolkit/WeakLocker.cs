/*
 * Lets only one holder at a time claim a given value. The first instance created for a value gets
 * Owns true and registers the value; other instances see false until the owner is disposed. The
 * registry is static for each closed type T, so WeakLocker<Type> and WeakLocker<string> never
 * share entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.Toolkit
{
    /**
     * By using this class in the factory class we can make sure that a class instance is only
     * created once. Use the "System.Type" as it is key for T to avoid duplicates
     */
    internal sealed class WeakLocker<T> : IDisposable
    {
        private readonly static HashSet<T> registry = new HashSet<T>();
        private readonly T theT;
        private static object mutex = new object();

        public WeakLocker(T t)
        {
            this.theT = t;
            lock (mutex)
            {
                this.Owns = !registry.Contains(theT);
                if (this.Owns)
                {
                    registry.Add(theT);
                }
            }
        }

        public void Dispose()
        {
            if (Owns)
            {
                lock (mutex)
                {
                    registry.Remove(theT);
                }
            }
        }

        public bool Owns { get; private set; }
    }
}
