using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// A lock by name: any number of readers together, or one writer alone. All instances made
    /// with the same name share the lock. With isFileName the name is a file path, and paths that
    /// lead to the same file share the lock. A thread may take the lock again while it holds it.
    /// </summary>
    public class NamedMultiReaderSingleWriter : IDisposable
    {
        private static readonly Dictionary<string, ReaderWriterLockSlim> locks = new Dictionary<string, ReaderWriterLockSlim>(StringComparer.OrdinalIgnoreCase);
        private ReaderWriterLockSlim rwlock;

        public NamedMultiReaderSingleWriter(string name, bool isFileName)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            Name = isFileName ? Path.GetFullPath(name) : name;
            lock (locks)
            {
                if (!locks.TryGetValue(Name, out rwlock))
                {
                    rwlock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
                    locks.Add(Name, rwlock);
                }
            }
        }

        public string Name { get; private set; }

        public bool IsCurrentThreadReader
        {
            get { return Lock.IsReadLockHeld; }
        }

        public bool IsCurrentThreadWriter
        {
            get { return Lock.IsWriteLockHeld; }
        }

        public void EnterReader()
        {
            // A writer may read what it holds.
            if (Lock.IsWriteLockHeld)
            {
                Lock.EnterWriteLock();
                return;
            }
            Lock.EnterReadLock();
        }

        public void LeaveReader()
        {
            if (Lock.IsWriteLockHeld)
            {
                Lock.ExitWriteLock();
                return;
            }
            Lock.ExitReadLock();
        }

        public void EnterWriter()
        {
            Lock.EnterWriteLock();
        }

        public void LeaveWriter()
        {
            Lock.ExitWriteLock();
        }

        private ReaderWriterLockSlim Lock
        {
            get
            {
                var value = rwlock;
                if (value == null)
                {
                    throw new ObjectDisposedException(Name);
                }
                return value;
            }
        }

        public void Dispose()
        {
            rwlock = null;
        }
    }
}
