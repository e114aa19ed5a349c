/*
 * Wraps an IAdvertisingSession built by CAdvertisingSessionAdapter, parenting it to the WPF main
 * window when one exists, and shows its messages through DisplayMessages. The constructor builds
 * the session and resets it. Each DisplayMessages call fetches the event list, re-parents the
 * session to the window found active, shows the messages, logs the fetched events and resets
 * again. One session is shared by all calls and released once by Dispose.
 */
using System;
using System.Windows.Interop;
using BackItUp.NLogger;
using Ellemex.License;
using Utilities.Extensions;

namespace BackItUp.Infrastructure.EllemexAPIWrapper
{
    public class AdvertisingSessionWrapper : IDisposable
    {
        /// <summary>
        /// Stays null if the adapter constructor throws. Reset and Dispose check for that, but
        /// DisplayMessages needs a session that was created.
        /// </summary>
        private IAdvertisingSession session = null;

        private bool disposed = false;

        public EllemexAdverSessionMode SessionMode { get; private set; }

        public AdvertisingSessionWrapper(EllemexAdverSessionMode sessionMode = EllemexAdverSessionMode.EllemexAdverSessionModeSilent)
        {
            this.SessionMode = sessionMode;
            // Without a main window the session gets a zero parent handle and the fixed name
            // below.
            IntPtr intPtr = IntPtr.Zero;
            string applicationName = "Ellemex BackItUp";

            if (System.Windows.Application.Current != null
                && System.Windows.Application.Current.MainWindow != null)
            {
                intPtr = new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
                applicationName = System.Windows.Application.Current.MainWindow.Name;
            }
            else
            {
                LogHelper.UILogger.Debug("AdvertisingSessionWrapper: Application.Current.MainWindow is NULL!");
            }

            try
            {
                // Failure is only logged, so the wrapper is still built, with session left null.
                this.session = new CAdvertisingSessionAdapter(intPtr, applicationName, sessionMode);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("AdvertisingSessionWrapper Exception:", ex);
            }

            Reset();
        }

        public void Reset()
        {
            if (session != null)
            {
                this.session.ResetSession();
            }
        }

        public DisplayMessagesResult DisplayMessages(string replacementForPlaceHolder = "")
        {
            // Starts as Closed and is passed by ref, so the session writes the shown result into
            // it.
            DisplayMessagesResult result = DisplayMessagesResult.DisplayMessagesResultClosed;

            this.DisplayMessagesEx(ref result, replacementForPlaceHolder);
            // Runs after each display that returns normally, whatever the result was.
            Reset();

            return result;
        }

        private void DisplayMessagesEx(ref DisplayMessagesResult messageResult, string replacementForPlaceHolder)
        {
            // Events are read before the messages are shown and logged only afterwards.
            var events = this.session.GetEventList();

            IntPtr activeHwnd = IntPtr.Zero;
            // Invoke waits at most 200 ms for the UI thread. On timeout activeHwnd stays zero and
            // the parent set earlier is kept. Application.Current must be non-null here.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                activeHwnd = System.Windows.Application.Current.FindActiveWindow().GetHandle();
            }), TimeSpan.FromMilliseconds(200));

            if (IntPtr.Zero != activeHwnd)
            {
                this.session.ParentWindow = activeHwnd;
            }

            this.session.DisplayMessagesEx(ref messageResult, replacementForPlaceHolder);
            LogHelper.UILogger.DebugFormat("License dialog was called: {0}", messageResult);
            if (messageResult != DisplayMessagesResult.DisplayMessagesResultClosed && events != null)
            {
                foreach (var ev in events)
                {
                    LogHelper.UILogger.DebugFormat("  {0}: {1}", ev.adverType, ev.hLimName);
                }
            }
        }

        #region IDisposable implementation
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool releaseManagedResources)
        {
            // The disposed flag makes repeat Dispose calls no-ops. Only the public Dispose calls
            // this, so releaseManagedResources is always true.
            if (!disposed)
            {
                if (releaseManagedResources)
                {
                    // Dispose managed resources.
                    if (session != null)
                    {
                        session.Dispose();
                        session = null;
                    }
                }
                disposed = true;
            }
        }
        #endregion
    }
}
