using System;
using System.Windows.Threading;

namespace SelleVan.Common
{
    /// <summary>
    /// Runs a delegate on a dispatcher's thread and hands back its result: directly when the caller
    /// is already on that thread, otherwise through a synchronous Invoke.
    /// </summary>
    public static class DispatcherExtension
    {
        public static object TryInvoke(this Dispatcher dispatcher, Delegate method)
        {
            if (dispatcher.CheckAccess())
            {
                return method.DynamicInvoke();
            }

            return dispatcher.Invoke(method);
        }

        /// <summary>
        /// Runs the method at once on the dispatcher's thread, or waits for it there at the priority.
        /// </summary>
        public static object TryInvoke(this Dispatcher dispatcher, DispatcherPriority priority, Delegate method)
        {
            if (dispatcher.CheckAccess())
            {
                return method.DynamicInvoke();
            }

            return dispatcher.Invoke(method, priority);
        }

        /// <summary>
        /// Queues the method on the dispatcher unless its thread has shut down (then nothing runs).
        /// </summary>
        public static DispatcherOperation TryBeginInvoke(this Dispatcher dispatcher, DispatcherPriority priority, Delegate method)
        {
            if (dispatcher == null || dispatcher.HasShutdownStarted || dispatcher.HasShutdownFinished)
            {
                return null;
            }

            return dispatcher.BeginInvoke(method, priority);
        }

        public static DispatcherOperation TryBeginInvoke(this Dispatcher dispatcher, Delegate method)
        {
            return TryBeginInvoke(dispatcher, DispatcherPriority.Normal, method);
        }
    }
}
