using System.Threading;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Guards work that must not run at the same time in the processes sharing the store
    /// (opening and upgrading the database).
    /// </summary>
    static class GMDSFunctionalImpl
    {
        private static readonly Mutex globalAccessor = new Mutex(false, @"Global\Ellemex.Framework.GlobalMetadataStore");

        /// <summary>
        /// Waits until no other thread or process holds the accessor, then takes it
        /// </summary>
        public static void UseGlobalAccessor()
        {
            globalAccessor.WaitOne();
        }

        /// <summary>
        /// Releases the accessor taken by UseGlobalAccessor on the same thread
        /// </summary>
        public static void ReleaseGlobalAccessor()
        {
            globalAccessor.ReleaseMutex();
        }
    }
}
