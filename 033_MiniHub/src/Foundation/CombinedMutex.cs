using System;
using System.Collections.Generic;
using System.Threading;

namespace Ellemex.Foundation
{
    /// <summary>
    /// One named mutex per suffix (name + suffix), taken together: CreateNew is true only when
    /// this process created all of them, i.e. no instance of any of these generations runs. The
    /// mutexes this process created are held until Dispose.
    /// </summary>
    public sealed class CombinedMutex : IDisposable
    {
        private readonly List<Mutex> ownedMutexes = new List<Mutex>();
        private readonly List<Mutex> otherMutexes = new List<Mutex>();

        public CombinedMutex(string name, IEnumerable<string> suffixes)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (suffixes == null)
                throw new ArgumentNullException("suffixes");

            CreateNew = true;
            foreach (var suffix in suffixes)
            {
                bool createdNew;
                var mutex = new Mutex(true, name + suffix, out createdNew);
                if (createdNew)
                {
                    ownedMutexes.Add(mutex);
                }
                else
                {
                    otherMutexes.Add(mutex);
                    CreateNew = false;
                }
            }
        }

        public bool CreateNew { get; private set; }

        public void Dispose()
        {
            foreach (var mutex in ownedMutexes)
            {
                mutex.ReleaseMutex();
                mutex.Dispose();
            }

            foreach (var mutex in otherMutexes)
            {
                mutex.Dispose();
            }

            ownedMutexes.Clear();
            otherMutexes.Clear();
        }
    }
}
