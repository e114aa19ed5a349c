using System;
using System.Windows.Threading;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Runs an action on a dispatcher's thread: at once when the caller is on it already
    /// (access granted), otherwise through the dispatcher.
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>Runs the action on the dispatcher's thread and waits for it.</summary>
        public static void InvokeAccessAction(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        /// <summary>Runs the action at once on the dispatcher's thread, otherwise queues it there.</summary>
        public static void BeginInvokeAccessAction(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }
}
