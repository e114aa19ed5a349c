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
    }
}
