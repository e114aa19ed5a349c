using System;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// The program's media libraries. A program hands in the factory of each adapter at its start;
    /// the adapter is made on first use and kept.
    /// </summary>
    public static class MediaLibraries
    {
        private static readonly object sync = new object();
        private static Func<LibraryAdapter> localLibraryFactory;
        private static Func<LibraryAdapter> deviceLibraryFactory;
        private static Func<LibraryAdapter> backupLibraryFactory;
        private static LibraryAdapter localLibrary;
        private static LibraryAdapter deviceLibrary;
        private static LibraryAdapter backupLibrary;

        /// <summary>
        /// The library of this computer's indexed folders. Null while no factory is set.
        /// </summary>
        public static LibraryAdapter LocalLibrary
        {
            get { return Get(ref localLibrary, localLibraryFactory); }
        }

        /// <summary>
        /// The library of the connected devices. Null while no factory is set.
        /// </summary>
        public static LibraryAdapter DeviceLibrary
        {
            get { return Get(ref deviceLibrary, deviceLibraryFactory); }
        }

        /// <summary>
        /// The library of the backup being restored. Null while no factory is set.
        /// </summary>
        public static LibraryAdapter BackupLibrary
        {
            get { return Get(ref backupLibrary, backupLibraryFactory); }
        }

        public static void SetLocalLibrary(Func<LibraryAdapter> factory)
        {
            lock (sync)
            {
                localLibraryFactory = factory;
                localLibrary = null;
            }
        }

        public static void SetDeviceLibrary(Func<LibraryAdapter> factory)
        {
            lock (sync)
            {
                deviceLibraryFactory = factory;
                deviceLibrary = null;
            }
        }

        /// <summary>
        /// Null drops the backup library (at the end of a restore).
        /// </summary>
        public static void SetBackupLibrary(Func<LibraryAdapter> factory)
        {
            lock (sync)
            {
                backupLibraryFactory = factory;
                backupLibrary = null;
            }
        }

        /// <summary>
        /// An SMM error met while a task works on the library is traced; what to do next is left to
        /// the caller.
        /// </summary>
        public static void ProcessSmmException(Exception exception)
        {
            var smmException = exception as SmmException;
            if (smmException == null)
            {
                return;
            }
            System.Diagnostics.Trace.TraceWarning("SMM error: " + smmException.Message);
        }

        private static LibraryAdapter Get(ref LibraryAdapter adapter, Func<LibraryAdapter> factory)
        {
            lock (sync)
            {
                if (adapter == null && factory != null)
                {
                    adapter = factory();
                }
                return adapter;
            }
        }
    }
}
