using System;
using System.Threading;
using System.Windows.Threading;

namespace SelleVan.Common
{
    /// <summary>
    /// Dispatchers on threads of their own, and objects created on them so that they belong to
    /// those threads.
    /// </summary>
    public static class DispatcherHelper
    {
        private static readonly object SharedLock = new object();
        private static Dispatcher shared;

        /// <summary>
        /// Starts a background STA thread with the given name that runs a dispatcher loop, and
        /// returns that dispatcher once it is running.
        /// </summary>
        public static Dispatcher CreateDispatcher(string name)
        {
            Dispatcher dispatcher = null;
            using (var ready = new ManualResetEvent(false))
            {
                var thread = new Thread(() =>
                {
                    dispatcher = Dispatcher.CurrentDispatcher;
                    ready.Set();
                    Dispatcher.Run();
                });
                thread.Name = name;
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne();
            }
            return dispatcher;
        }

        /// <summary>
        /// Creates a T on the given dispatcher's thread; with no dispatcher, on one dispatcher
        /// thread that this helper starts once and shares.
        /// </summary>
        public static T CreateDispatcherObject<T>(Dispatcher dispatcher) where T : DispatcherObject
        {
            if (dispatcher == null)
            {
                lock (SharedLock)
                {
                    if (shared == null)
                    {
                        shared = CreateDispatcher("DispatcherHelper");
                    }
                    dispatcher = shared;
                }
            }

            return dispatcher.Invoke(new Func<T>(Activator.CreateInstance<T>));
        }
    }
}
