using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// The wait cursor over the application while the UI thread is busy.
    /// </summary>
    public static class WaitCursor
    {
        /// <summary>
        /// Shows the wait cursor until the calling (UI) thread's dispatcher is idle again, that is,
        /// until the work that follows the call is done.
        /// </summary>
        public static void Start()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.ApplicationIdle,
                new Action(() => Mouse.OverrideCursor = null));
        }
    }
}
